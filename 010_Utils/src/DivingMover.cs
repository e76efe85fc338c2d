/*
 * Moves a body along a vertical parabola that starts at StartFlightHeight, dips to
 * MinimumFlightHeight above the destination and climbs back. SetDestination places the start and
 * end points DistanceToTravel apart on a horizontal line through the destination, fits the
 * parabola in a local frame rooted at the start, and sets a horizontal velocity. Each fixed step,
 * UpdatePhysics advances a ground-level point toward the end and lifts it onto the parabola. Per
 * frame, InterpolateMove eases the transform toward that position and aims it one frame ahead.
 * SetDestination must run before any update, because the update methods read dstPoint.Value.
 */
using UnityEngine;

public class DivingMover : CustomPhysicsMover
{
    private Vector3 movementDirection;

    /// <summary>
    /// Start, lowest and end points of the dive, filled by CalculateMovementPoints; start and end
    /// are later moved onto the parabola.
    /// </summary>
    private Vector3? srcPoint;
    private Vector3? middlePoint;
    private Vector3? dstPoint;

    protected Vector3 parabolaCoefficients;
    protected MathUtils.CoordinateSystemProperties coordSysProps;
    protected Vector3 linearVelocity;
    protected Vector3 previousLinearPosition;

    public DivingMover()
    {
        MovementDirection = Vector3.forward;
        DistanceToTravel = 50f;
        StartFlightHeight = 100f;
        MinimumFlightHeight = 20f;
    }

    #region Properties

    public float MovementSpeed { get; set; }

    public Vector3 MovementDirection
    {
        get { return movementDirection; }
        set { 
            // Only the horizontal heading is kept, because y is dropped before normalizing: (3, 5,
            // 4) becomes (0.6, 0, 0.8).
            value.y = 0;
            movementDirection = value.normalized;
        }
    }

    public float DistanceToTravel { get; set; }

    public float StartFlightHeight { get; set; }

    public float MinimumFlightHeight { get; set; }

    #endregion

    #region CustomPhysicsMover

    public override void SetDestination(Vector3? dest)
    {
        base.SetDestination(dest);

        CalculateParabolaParameters();

        // calculate motion parameters
        Vector3 lineSrcPoint = srcPoint.Value;
        lineSrcPoint.y = 0;
        Vector3 lineDstPoint = dstPoint.Value;
        lineDstPoint.y = 0;
        // The constructor does not set MovementSpeed, so it stays 0 and the body does not advance
        // until a speed is assigned before SetDestination.
        linearVelocity = (lineDstPoint - lineSrcPoint).normalized * MovementSpeed;

        previousLinearPosition = coordSysProps.zero;
        previousLinearPosition.y = 0;
    }

    protected override void UpdatePhysics()
    {
        float elapsedTime = Time.fixedDeltaTime;

        // previous position of linear motion
        Vector3 prevLinearPosition = previousLinearPosition;
        // next position of linear motion
        Vector3 lineDstPoint = dstPoint.Value;
        lineDstPoint.y = 0;
        // MoveTowards caps the step at the end point, so the body stops there instead of
        // overshooting; for example, speed 10 with fixedDeltaTime 0.02 moves it 0.2 per step.
        Vector3 nextLinearPosition = Vector3.MoveTowards(prevLinearPosition, lineDstPoint, linearVelocity.magnitude * elapsedTime);
        previousLinearPosition = nextLinearPosition;

        // The variable is reused to hold the last simulated 3D position, so the velocity below
        // covers the real step, height change included.
        prevLinearPosition = GetPreviousPosition();
        Vector3 nextPosition = MathUtils.GetPointOnParabola(nextLinearPosition, parabolaCoefficients, coordSysProps);

        SetDesiredPosition(nextPosition);

        Vector3 motion = nextPosition - prevLinearPosition;
        Vector3 velocity = motion.normalized * (motion.magnitude / elapsedTime);
        SetVelocity(velocity);
    }

    protected override void InterpolateMove()
    {
        Vector3 src = GetDestination();

        if(!IsDestinationReached())
        {
            // find source
            src = GetTargetPosition();
            // interpolate in simulation
            src = Vector3.MoveTowards(src, GetDesiredPosition(), GetVelocity().magnitude * Time.deltaTime);
            src = MathUtils.GetPointOnParabola(src, parabolaCoefficients, coordSysProps);
            // set source
            SetTargetPosition(src);
        }

        if (!IsDestinationReached())
        {
            Vector3 forseen = src + GetVelocity() * Time.deltaTime;
            forseen = MathUtils.GetPointOnParabola(forseen, parabolaCoefficients, coordSysProps);

            GetTargetTransform().LookAt(forseen);
        }
    }

    public override bool IsDestinationReached()
    {
        Vector3 simPosition = GetSimulationPosition();
        simPosition.y = 0;
        Vector3 dstPosition = dstPoint.Value;
        dstPosition.y = 0;
        // Only horizontal distance counts, since the end point sits at flight height;
        // dstPoint.Value throws while dstPoint is null, so SetDestination must come first.
        return MathUtils.CheckPrecision(Vector3.Distance(simPosition, dstPosition)) == 0;
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Example: destination (10, y, 0), direction (0, 0, 1), distance 50 and the default heights
    /// give start (10, 100, 25), end (10, 100, -25) and lowest point (10, 20, 0), so the body
    /// travels against MovementDirection.
    /// </summary>
    private void CalculateMovementPoints()
    {
        Vector3 middle = GetDestination();
        middle.y = 0;
        float halfDistance = DistanceToTravel / 2;

        // calculate start point
        Ray ray = new Ray(middle, MovementDirection);
        Vector3 middlePoint = ray.GetPoint(halfDistance);
        middlePoint.y = StartFlightHeight;
        this.srcPoint = middlePoint;

        // calculate end point
        ray = new Ray(middle, -MovementDirection);
        Vector3 endPoint = ray.GetPoint(halfDistance);
        endPoint.y = StartFlightHeight;
        this.dstPoint = endPoint;

        // calc middle point
        middle.y = MinimumFlightHeight;
        this.middlePoint = middle;
    }

    private void CalculateParabolaParameters()
    {
        CalculateMovementPoints();
        PrepareCoordinateSystem();

        Vector3 tmpSrcPoint = srcPoint.Value;
        float src_mid_2D = MathUtils.DistanceInPlane(tmpSrcPoint, middlePoint.Value, MathUtils.CartesianPlane.XZ);
        Vector3 tmpDstPoint = dstPoint.Value;
        float dst_mid_2D = MathUtils.DistanceInPlane(tmpDstPoint, middlePoint.Value, MathUtils.CartesianPlane.XZ);
        
        // calculate non-symmetrical parabola
        if (src_mid_2D > dst_mid_2D)
        {
            // When the start is farther from the lowest point than the end, a new start is made by
            // mirroring the end horizontally through the lowest point, so the three fitted points
            // are symmetric about the vertex; the other branch does the same for the end.
            Vector3 srcPoint = tmpDstPoint;
            srcPoint.y = MinimumFlightHeight;
            tmpSrcPoint = middlePoint.Value + (middlePoint.Value - srcPoint);
            tmpSrcPoint.y = StartFlightHeight;
        }
        else if (dst_mid_2D > src_mid_2D)
        {
            Vector3 dstPoint = tmpSrcPoint;
            dstPoint.y = MinimumFlightHeight;
            tmpDstPoint = middlePoint.Value + (middlePoint.Value - dstPoint);
            tmpDstPoint.y = StartFlightHeight;
        }

        // calculate coefficients
        Vector2 src2DPoint = MathUtils.GetPointIn2D(tmpSrcPoint, coordSysProps);
        Vector2 mid2DPoint = MathUtils.GetPointIn2D(middlePoint.Value, coordSysProps);
        Vector2 dst2DPoint = MathUtils.GetPointIn2D(tmpDstPoint, coordSysProps);

        parabolaCoefficients = MathUtils.GetParabolaCoefficients(src2DPoint, mid2DPoint, dst2DPoint);

        // correct starting point and end of movement
        srcPoint = MathUtils.GetPointOnParabola(this.srcPoint.Value, parabolaCoefficients, coordSysProps);
        // The stored start and end, not the mirrored ones, are projected so that the path begins
        // and ends exactly on the curve.
        dstPoint = MathUtils.GetPointOnParabola(this.dstPoint.Value, parabolaCoefficients, coordSysProps);
    }

    /// <summary>
    /// The origin is the start point at ground level, and the rotations turn the horizontal
    /// start-to-end direction onto +X, so MathUtils can treat the path as 2D; the inverses map
    /// points back to world space.
    /// </summary>
    private void PrepareCoordinateSystem()
    {
        // center of our local coordinate system should be the source point of movement
        coordSysProps = new MathUtils.CoordinateSystemProperties();
        Vector3 tmp = srcPoint.Value;
        tmp.y = 0;
        coordSysProps.zero = tmp;

        // create rotation quaternion that brings vector (source point --> dest point) to XZ plane
        tmp = dstPoint.Value;
        tmp.y = 0;
        Vector3 origDirection = tmp - coordSysProps.zero;
        Vector3 direction = new Vector3(origDirection.x, 0, origDirection.z);
        coordSysProps.sysRotAroundY = Quaternion.FromToRotation(direction, Vector3.right);

        // create rotation quaternion that brings vector (source point --> dest point) to X axis
        origDirection = coordSysProps.sysRotAroundY * origDirection;
        coordSysProps.sysRotAroundZ = Quaternion.FromToRotation(origDirection, Vector3.right);

        // create inverted quaternions to get point on parabola in global coordinate system
        coordSysProps.invSysRotAroundZ = Quaternion.Inverse(coordSysProps.sysRotAroundZ);
        coordSysProps.invSysRotAroundY = Quaternion.Inverse(coordSysProps.sysRotAroundY);
    }

    #endregion
}
