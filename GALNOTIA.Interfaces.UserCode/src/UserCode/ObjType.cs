namespace GALNOTIA.UserCode
{
    /// <summary>
    /// Type of a chart drawing
    /// </summary>
    public enum ObjType
    {
        /// <summary>
        /// Values count up from VLine = 0 in declaration order, so Text is 21 and Image is 29.
        /// Reordering changes the number each type stands for.
        /// </summary>
        VLine = 0,
        HLine,
        TrendLine,
        TrendLineByAngle,
        Regression,
        Channel,
        StdDevChannel,
        GannLine,
        GannFan,
        GannGrid,
        FiboRetracement,
        FiboTime,
        FiboFan,
        FiboArc,
        objFiboExpansion,
        objFiboChannel,
        Rectangle,
        Triangle,
        Ellipse,
        Pitchfork,
        objCycles,
        Text,
        Arrow,
        Label,
        StaticText,
        SpeedLine,
        QuadrantLines,
        TironeLevels,
        PositionLine,
        Image
    }
}
