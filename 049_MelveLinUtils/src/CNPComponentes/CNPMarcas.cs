using MelveLin.Utils.Extensions;
using System.Text.RegularExpressions;

namespace MelveLin.Utils.CNPComponentes
{
    public static class CNPMarcas
    {
        /// <summary>
        /// Values containing | are regex alternations meant as patterns for VerificaMarca. The
        /// *Filtro values are quoted, comma-separated lists, not patterns.
        /// </summary>
        public const string Lexus = "LX";
        public const string Selrozo = "TOYO";
        public const string MarcasSelrozo = "TOYO|LX";
        public const string MarcasSelrozoFiltro = "'TOYO','LX'";
        public const string Renault = "RENA";
        public const string Chrysler = "CHRY";
        public const string Jeep = "JEEP";
        public const string Lorneren = "HOND";
        public const string LornerenFiltro = "'HOND'";
        public const string Ralretor = "RALRETOR";
        public const string MarcasSalesForceChr = "CHRY|JEEP";
        public const string MarcasCRMFCA = "RALRETOR|CHRY|JEEP";
        public const string Citroen = "CITR";
        public const string Tordavik = "PEUG";
        public const string Ford = "FORD";
        public const string GM = "GM";
        public const string GMFiltro = "'GM'";
        public const string DrabetixFiltro = "'NISS'";
        public const string Drabetix = "NISS";
        public const string Teltara = "VW";
        public const string Valvivia = "VALVIVIA";
        /// <summary>
        /// Because the pattern is searched and not anchored, "MB" also matches "RENNOTIA", and a short
        /// code such as GM matches any brand containing it.
        /// </summary>
        public const string MarcasMercedes = "MB|RENNOTIA";
        public const string Mercedes = "RENNOTIA";
        public const string Braritia = "IVEC";
        public const string Cummins = "CUMI";
        public const string CumminsFiltro = "'CUMI'";
        public const string Hyundai = "HYUN|HYD|HYU|HMB";
        public const string Zentemex = "ZENTEMEX";
        public const string Suzuki = "SUZU|SZK";
        public const string Mits = "MIT|MITS";
        public const string DRARORO = "SUZU|SZK|MIT|MITS|DRARORO";
        public const string Scania = "SCA";
        public const string Massey = "MASS";
        public const string Bravos = "VW|VALVIVIA";
        public const string Yamaha = "YAMA";
        public const string Priralor = "PRIRALOR";
        public const string ObreBex = "HAR";

        /// <summary>
        /// Método para verificar se a marca eh determinada marca
        /// </summary>
        /// <param name="Marca">Marca da empresa</param>
        /// <param name="MarcaValidar">Marca que desejamos validar</param>
        public static bool VerificaMarca(string Marca, string MarcaValidar)
        {
            // MarcaValidar is the regex pattern and Marca is the text searched, ignoring case.
            return RegexExtensions.Match(Marca, MarcaValidar, RegexOptions.IgnoreCase).Success;
        }

        /// <summary>
        /// Método para verificar se a marca eh determinada marca via parametro
        /// </summary>
        /// <param name="marca">Marca desejada ser validada</param>
        /// <param name="tipoMarca">tipo marca da empresa</param>
        public static bool ApolloVW(string marca, string tipoMarca)
        {
            // && binds tighter than ||, so Valvivia returns true whatever tipoMarca is, while VW needs
            // tipoMarca "A".
            if (VerificaMarca(marca, Teltara) && tipoMarca == "A" || VerificaMarca(marca, Valvivia))
            {
                return true;
            }

            return false;
        }
    }
}
