namespace MelveLin.Utils.CNPComponentes
{
    public static class DoubleExtensionsPecas
    {
        /// <summary>
        /// Trunca with no number of places: the promotion percentages (NorvinoPromoPecaModulo) are cut to 4 decimal places,
        /// as the BeltaroPromo engine cuts its discount percentages (Trunca(4)).
        /// </summary>
        public static double Trunca(this double d)
        {
            return d.Trunca(4);
        }
    }
}
