/// <summary>
/// Empty marker types naming singleton creation policies.
/// </summary>
public class SingletoPolicy
{
}

public class SingletoPolicyCreate : SingletoPolicy
{

}

public class SingleTonPolicyDoNotCreate: SingletoPolicy
{

}
