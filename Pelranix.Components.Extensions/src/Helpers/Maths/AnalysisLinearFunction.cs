/*
 * Holds the slope and intercept of a straight line, given directly or computed once from two
 * points through MathEx. GetY then evaluates slope·x + intercept.
 */
using Pelranix.Components.Extensions.Helpers;

namespace Pelranix.Components.Extensions.Helpers.Maths
{
    public class AnalysisLinearFunction
    {
        private double m_Steigung;
        private double m_yAchsenAbschnitt;

        public AnalysisLinearFunction(double steigung, double yAchsenAbschnitt)
        {
            this.m_Steigung = steigung;
            this.m_yAchsenAbschnitt = yAchsenAbschnitt;
        }
        /// <summary>
        /// Takes the intercept from the first point; this is the same line MathEx derives from the
        /// second point. Equal x values make the slope infinite or NaN.
        /// </summary>
        public AnalysisLinearFunction(double x1, double y1, double x2, double y2)
        {
            m_Steigung = MathEx.Analysis_GetSteigung(x1, y1, x2, y2);
            m_yAchsenAbschnitt = MathEx.Analysis_GetYAchsenAbschnitt(m_Steigung, x1, y1);
        }

        public double GetY(double x)
        {
            return MathEx.Analysis_GetYofLinearFunction(x, m_Steigung, m_yAchsenAbschnitt);
        }
    }
}
