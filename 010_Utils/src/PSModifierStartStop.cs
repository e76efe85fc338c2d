/*
 * Gates emission on a timer: it switches on when its internal time passes startTime and off when
 * it passes endTime. With looping it restarts every totalTime seconds. The owning system advances
 * it through UpdateSystem once per update while playing. Init resets both the timer and the
 * switch, and Play calls it when a stopped system starts.
 */
using UnityEngine;

public class PSModifierStartStop : PSModifierStartStopBase
{
    public bool									_start;
    public float								startTime;

    public bool									_end;
    public float								endTime;

    public bool									_loop; 
    public float								totalTime;

    private float								internalTime;

    public override void Init()
    {
        internalTime = 0.0f;
        base.Init();
    }

    public override void UpdateSystem(HCParticleSystem ps, float deltaTime)
    {
        // Each update tests whether a start or end moment lies in the span just covered, from the
        // previous time to the new one, so a moment is caught even when a frame steps past it.
        float prevTime = internalTime;
        internalTime += deltaTime;
        // When looping past totalTime, the rest of the old cycle, from the previous time to
        // totalTime, is checked first; the time then wraps and the new cycle is checked from 0.
        // With totalTime 2, previous time 1.9 and a 0.3 s step, the time wraps to 0.2, and a
        // startTime of 0.1 fires in the second check.
        if (_loop && internalTime > totalTime)
        {
            internalTime -= totalTime;
            if (_start && startTime >= prevTime && startTime <= totalTime)
            {
                switchOn = true;
            }

            if (_end && endTime >= prevTime && endTime <= totalTime)
            {
                switchOn = false;
            }
            prevTime = 0.0f;
        }

        if (_start && startTime >= prevTime && startTime <= internalTime)
        {
            switchOn = true;
        }

        // The end test runs after the start test, so when both moments fall in the same span the
        // switch ends up off.
        if (_end && endTime >= prevTime && endTime <= internalTime)
        {
            switchOn = false;
        }
    }

    public class HCPSStartStopDesc : HCPSBaseDesc
    {
        public bool _start;
        public float startTime;

        public bool _end;
        public float endTime;

        public bool _loop;
        public float totalTime;

        /// <summary>
        /// By default emission starts at time 0, with no end and no loop.
        /// </summary>
        public HCPSStartStopDesc()
        {
            _start = true;
            startTime = 0.0f;

            _end = false;
            endTime = 0.0f;

            _loop = false;
            totalTime = 0.0f;
        }

        public void Apply(PSModifierBase target)
        {
            PSModifierStartStop tempModifier = target as PSModifierStartStop;
            if (tempModifier != null)
            {
                tempModifier._start = _start;
                tempModifier.startTime = startTime;
                tempModifier._end = _end;
                tempModifier.endTime = endTime;
                tempModifier._loop = _loop;
                tempModifier.totalTime = totalTime;
            }
        }

        public bool GetValue(PSModifierBase target)
        {
            bool result = false;
            PSModifierStartStop tempModifier = target as PSModifierStartStop;
            if (tempModifier != null)
            {
                result = true;
                _start = tempModifier._start;
                startTime = tempModifier.startTime;
                _end = tempModifier._end;
                endTime = tempModifier.endTime;
                _loop = tempModifier._loop;
                totalTime = tempModifier.totalTime;
            }

            return result;
        }

    }
}
