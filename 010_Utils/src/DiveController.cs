using UnityEngine;

/// <summary>
/// Контроллер для обработки погружения.
/// </summary>
public class DiveController
{
    // Параметры, по которым строится поверхность перехода (обычно совпадают с параметрами воронки погружения).
    private readonly DiveParameters diveParameters;

    // Угол наклона поверхности перехода.
    private float slopeAngle;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="parameters">Параметры поверхности перехода (обычно совпадают с параметрами воронки погружения).</param>
    public DiveController(DiveParameters parameters)
    {
        // The slope angle is computed once here, so changes to the parameters after construction
        // are not reflected in it.
        diveParameters = parameters;

        // Both radii and the depth must already be set, since the angle is derived from them.
        slopeAngle = GetSlopeAngle();
    }

    /// <summary>
    /// Обрабатывает перемещение заданного объекта при погружении.
    /// </summary>
    /// <param name="status">Параметры перемещения объекта.</param>
    /// <returns>Результат обработки: величина сдвига и угол поворота объекта.</returns>
    public DiveResult ProcessDive(DiveStatus status)
    {
        // The stage is chosen from the planar distance to the centre and the direction of motion.
        // The same point in the ring gives a different stage depending on whether the unit moves
        // inward or outward.
        var stage = DefineDiveStage(status);

        DiveResult result = null;
        switch (stage)
        {
            case DiveStage.Upper:
                result = ProcessUpper(status, stage);
                break;
            case DiveStage.GoDown1:
                result = ProcessDown1(status, stage);
                break;
            case DiveStage.GoDown2:
                result = ProcessDown2(status, stage);
                break;
            case DiveStage.Lower:
                result = ProcessLower(status, stage);
                break;
            case DiveStage.GoUp2:
                result = ProcessUp2(status, stage);
                break;
            case DiveStage.GoUp1:
                result = ProcessUp1(status, stage);
                break;
        }

        return result;
    }

    /// <summary>
    /// Определяет стадию погружения.
    /// </summary>
    /// <param name="status">Текущий статус: положение центра, положение объекта и направление движения объекта.</param>
    /// <returns>Определённая стадия погружения.</returns>
    private DiveStage DefineDiveStage(DiveStatus status)
    {
        // Расстояние объекта до центра.
        float distance = MathUtils.DistanceInPlane(status.DiveCenter, status.ObjectPosition);

        // A distance exactly equal to upperRadius counts as open ground, and exactly equal to
        // lowerRadius counts as the bottom.
        var stage = DiveStage.Upper; // По умолчанию объект находится в зоне стадии Upper - на открытой территории.

        // Сравнить расстояние до центра с радиусами внутренней и наружней окружностей.
        if (distance <= diveParameters.lowerRadius)
        {
            // Объект находится в зоне стадии Lower.
            stage = DiveStage.Lower;
        }
        else if (distance < diveParameters.upperRadius) // Объект под поверхностью перехода.
        {
            // Найти угол между направлением на центр и направлением движения объекта.
            var center = (status.DiveCenter - status.ObjectPosition).normalized;
            // Vector3.Angle returns 0..180 degrees, so an angle of exactly 90 (tangential motion)
            // is treated as moving outward.
            float angle = Vector3.Angle(center, status.MovementDirection);

            // Объект движется к центру? - если меньше 90 градусов, то да; иначе - движется наружу.
            bool moveInward = angle < 90;

            // Объект на одной из половинок?
            int ring = (distance - diveParameters.lowerRadius) > ((diveParameters.upperRadius - diveParameters.lowerRadius) / 2) ? 1 : 2;
            // Ring 1 is the outer half of the ring, where the distance is more than half the ring
            // width beyond lowerRadius. A point exactly at the midpoint falls into ring 2.
            if (ring == 1) // Верхняя половина.
            {
                stage = moveInward ? DiveStage.GoDown1 : DiveStage.GoUp1;
            }
            else // Нижняя половина.
            {
                stage = moveInward ? DiveStage.GoDown2 : DiveStage.GoUp2;
            }
        }

        return stage;
    }

    /// <summary>
    /// Параметры поверхности перехода (обычно совпадают с параметрами воронки погружения).
    /// </summary>
    [System.Serializable]
    public struct DiveParameters
    {
        /// <summary>
        /// Внешний (наружний) радиус поверхности.
        /// </summary>
        public float upperRadius;

        /// <summary>
        /// Внутренний радиус поверхности.
        /// </summary>
        public float lowerRadius;

        /// <summary>
        /// Глубина (высота) поверхности: расстояние по оси Y между внешней и внутренней окружностями.
        /// </summary>
        public float depth;
    }

    /// <summary>
    /// Параметры перемещения объекта.
    /// </summary>
    public class DiveStatus
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="diveCenter">Положение управляющего объекта - dynamic hole.</param>
        /// <param name="objectPosition">Положение объекта, погружаемого в воду.</param>
        /// <param name="movementDirection">Направление движения объекта, погружаемого в воду.</param>
        public DiveStatus(Vector3 diveCenter, Vector3 objectPosition, Vector3 movementDirection)
        {
            DiveCenter = diveCenter;
            ObjectPosition = objectPosition;
            MovementDirection = movementDirection;
        }

        /// <summary>
        /// Положение управляющего объекта - dynamic hole.
        /// </summary>
        public Vector3 DiveCenter { get; private set; }

        /// <summary>
        /// Положение объекта.
        /// </summary>
        public Vector3 ObjectPosition { get; private set; }

        /// <summary>
        /// Направление движения объекта.
        /// </summary>
        public Vector3 MovementDirection { get; private set; }
    }

    /// <summary>
    /// Результат процессирования погружения объекта.
    /// </summary>
    public class DiveResult
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="shift">Смещение объекта на поверхности перехода.</param>
        /// <param name="rotation">Угол поворота объекта на поверхности перехода.</param>
        public DiveResult(float shift, float rotation)
        {
            Shift = shift;
            Rotation = rotation;
        }

        /// <summary>
        /// Смещение объекта на поверхности перехода.
        /// </summary>
        public float Shift { get; private set; }

        /// <summary>
        /// Угол поворота объекта на поверхности перехода.
        /// </summary>
        public float Rotation { get; private set; }
    }

    /// <summary>
    /// The order follows one full pass through the dip: down through the outer half, down through
    /// the inner half, the bottom, then back up in reverse.
    /// </summary>
    private enum DiveStage
    {
        Upper = 0,
        GoDown1,
        GoDown2,
        Lower,
        GoUp2,
        GoUp1
    }

    /// <summary>
    /// Обрабатывает перемещение объекта по стадии Upper (нет погружения).
    /// </summary>
    /// <param name="status">Параметры перемещения объекта.</param>
    /// <param name="stage">Текущая стадия погружения.</param>
    /// <returns>Результат обработки: величина сдвига и угол поворота объекта.</returns>
    private DiveResult ProcessUpper(DiveStatus status, DiveStage stage)
    {
        return new DiveResult(0, 0);
    }

    /// <summary>
    /// Обрабатывает перемещение объекта по стадии GoDown_1 (двигается вниз по погружению, первая половина кольца).
    /// </summary>
    /// <param name="status">Параметры перемещения объекта.</param>
    /// <param name="stage">Текущая стадия погружения.</param>
    /// <returns>Результат обработки: величина сдвига и угол поворота объекта.</returns>
    private DiveResult ProcessDown1(DiveStatus status, DiveStage stage)
    {
        // Example with upperRadius 10, lowerRadius 4, depth 3: the ring width is 6 and the
        // half-width is 3. At distance 8, x = 2, so the shift is 2/3 of -1.5 = -1 and the rotation
        // is 2/3 of about 26.57, roughly 17.7 degrees.
        var distance = MathUtils.DistanceInPlane(status.DiveCenter, status.ObjectPosition);

        float xLeftPt = 0;
        float xRightPt = (diveParameters.upperRadius - diveParameters.lowerRadius) / 2;
        // x is measured inward from the outer edge, so it runs from 0 at upperRadius to the
        // half-width at the midpoint.
        float x = diveParameters.upperRadius - distance;
        // The shift falls linearly from 0 at the rim to half the depth at the midpoint. The tilt
        // grows from 0 to the full slope angle at the same time.
        float yShift = MathUtils.GetLinearValue(x, new Vector2(xLeftPt, 0), new Vector2(xRightPt, -diveParameters.depth / 2));
        float rotation = MathUtils.GetLinearValue(x, new Vector2(xLeftPt, 0), new Vector2(xRightPt, slopeAngle));
        return new DiveResult(yShift, rotation);
    }

    /// <summary>
    /// Обрабатывает перемещение объекта по стадии GoDown_2 (двигается вниз по погружению, вторая половина кольца).
    /// </summary>
    /// <param name="status">Параметры перемещения объекта.</param>
    /// <param name="stage">Текущая стадия погружения.</param>
    /// <returns>Результат обработки: величина сдвига и угол поворота объекта.</returns>
    private DiveResult ProcessDown2(DiveStatus status, DiveStage stage)
    {
        var distance = MathUtils.DistanceInPlane(status.DiveCenter, status.ObjectPosition);

        float xBegin = (diveParameters.upperRadius - diveParameters.lowerRadius) / 2;
        float xEnd = diveParameters.upperRadius - diveParameters.lowerRadius;
        // x keeps the outer-edge origin, so this half runs from the half-width to the full ring
        // width.
        float x = diveParameters.upperRadius - distance;
        // This continues from where GoDown1 ends (half the depth, full slope) down to the full
        // depth with zero tilt at lowerRadius, so the two halves join without a jump.
        float yShift = MathUtils.GetLinearValue(x, new Vector2(xBegin, -diveParameters.depth / 2), new Vector2(xEnd, -diveParameters.depth));
        float rotation = MathUtils.GetLinearValue(x, new Vector2(xBegin, slopeAngle), new Vector2(xEnd, 0));
        return new DiveResult(yShift, rotation);
    }

    /// <summary>
    /// Обрабатывает перемещение объекта по стадии Lower (нет погружения).
    /// </summary>
    /// <param name="status">Параметры перемещения объекта.</param>
    /// <param name="stage">Текущая стадия погружения.</param>
    /// <returns>Результат обработки: величина сдвига и угол поворота объекта.</returns>
    private DiveResult ProcessLower(DiveStatus status, DiveStage stage)
    {
        // At the bottom the unit sits at the full depth and stands level.
        return new DiveResult(-diveParameters.depth, 0);
    }

    /// <summary>
    /// Обрабатывает перемещение объекта по стадии GoUp_2 (двигается вверх по погружению, вторая половина кольца).
    /// </summary>
    /// <param name="status">Параметры перемещения объекта.</param>
    /// <param name="stage">Текущая стадия погружения.</param>
    /// <returns>Результат обработки: величина сдвига и угол поворота объекта.</returns>
    private DiveResult ProcessUp2(DiveStatus status, DiveStage stage)
    {
        var distance = MathUtils.DistanceInPlane(status.DiveCenter, status.ObjectPosition);

        float xLeftPt = 0;
        float xRightPt = (diveParameters.upperRadius - diveParameters.lowerRadius) / 2;
        // On the way up, x is measured outward from the inner edge, which is the mirror of the
        // descending stages.
        float x = distance - diveParameters.lowerRadius;
        float yShift = MathUtils.GetLinearValue(x, new Vector2(xLeftPt, -diveParameters.depth), new Vector2(xRightPt, -diveParameters.depth / 2));
        // The tilt is negated relative to descent, so a unit climbing out leans the opposite way
        // from one going in.
        float rotation = MathUtils.GetLinearValue(x, new Vector2(xLeftPt, 0), new Vector2(xRightPt, -slopeAngle));
        return new DiveResult(yShift, rotation);
    }

    /// <summary>
    /// Обрабатывает перемещение объекта по стадии GoUp_1 (двигается вверх по погружению, первая половина кольца).
    /// </summary>
    /// <param name="status">Параметры перемещения объекта.</param>
    /// <param name="stage">Текущая стадия погружения.</param>
    /// <returns>Результат обработки: величина сдвига и угол поворота объекта.</returns>
    private DiveResult ProcessUp1(DiveStatus status, DiveStage stage)
    {
        var distance = MathUtils.DistanceInPlane(status.DiveCenter, status.ObjectPosition);

        float xBegin = (diveParameters.upperRadius - diveParameters.lowerRadius) / 2;
        float xEnd = diveParameters.upperRadius - diveParameters.lowerRadius;
        float x = distance - diveParameters.lowerRadius;
        // This rises from half the depth at the midpoint back to 0 at the rim, while the tilt
        // relaxes from -slope to 0.
        float yShift = MathUtils.GetLinearValue(x, new Vector2(xBegin, -diveParameters.depth / 2), new Vector2(xEnd, 0));
        float rotation = MathUtils.GetLinearValue(x, new Vector2(xBegin, -slopeAngle), new Vector2(xEnd, 0));
        return new DiveResult(yShift, rotation);
    }

    /// <summary>
    /// Определяет угол наклона поверхности.
    /// </summary>
    /// <returns>Угол наклона поверхности, измеряемый в градусах.</returns>
    private float GetSlopeAngle()
    {
        // Mathf.Atan returns radians. The callers interpolate this value as degrees.
        float rad2grad = 180 / Mathf.PI;

        // The angle spans the full depth over the full ring width. Example: depth 3 and width 6
        // give atan(0.5), about 26.57 degrees.
        float height = MathUtils.CheckHighPrecision(diveParameters.depth);
        float width = MathUtils.CheckHighPrecision(diveParameters.upperRadius - diveParameters.lowerRadius);

        // A zero depth means a flat surface, so there is no tilt.
        if (height == 0)
        {
            return 0;
        }

        // A zero width with a nonzero depth is a vertical wall; returning 90 avoids dividing by
        // zero.
        if (width == 0)
        {
            return 90;
        }

        return Mathf.Atan(height / width) * rad2grad;
    }
}
