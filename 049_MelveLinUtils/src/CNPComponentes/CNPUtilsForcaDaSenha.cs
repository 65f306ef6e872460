namespace MelveLin.Utils.CNPComponentes
{
    public static partial class CNPUtils
    {
        /// <summary>
        /// Strength of a password, compared by the password rules (CRITERIO_SEGURANCA_SENHA):
        /// 0 weak, 1 medium ("Média"), 2 strong ("Forte"). It counts the kinds of character used
        /// (lower case, upper case, digits, others): strong needs 8 or more characters and 3 kinds,
        /// medium 6 or more characters and 2 kinds.
        /// </summary>
        public static int ForcaDaSenha(string senha)
        {
            if (string.IsNullOrEmpty(senha))
                return 0;

            var tipos = 0;
            if (senha.Any(char.IsLower)) tipos++;
            if (senha.Any(char.IsUpper)) tipos++;
            if (senha.Any(char.IsDigit)) tipos++;
            if (senha.Any(c => !char.IsLetterOrDigit(c))) tipos++;

            if (senha.Length >= 8 && tipos >= 3)
                return 2;

            if (senha.Length >= 6 && tipos >= 2)
                return 1;

            return 0;
        }
    }
}
