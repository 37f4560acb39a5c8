namespace ProESTPlus
{
    /// <summary>
    /// The zoom of a drawing panel: OnMouseWheel steps it up and down.
    /// </summary>
    public class DrawingFunctions
    {
        public float XScale = 1;
        public float YScale = 1;

        public void SetScale(float xStep, float yStep)
        {
            XScale += xStep;
            YScale += yStep;
        }
    }
}
