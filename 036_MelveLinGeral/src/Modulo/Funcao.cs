namespace MelveLin.Geral.Modulo
{
    /// <summary>
    /// Codes of the user functions (GER_FUNCAO) the general modules check with
    /// UsuariosModulo.VerificaFuncao.
    /// </summary>
    public static class Funcao
    {
        // codes made out: no file shows them; set to the database's values
        /// <summary>
        /// Workshop counter for in-person attendance (origin 30).
        /// </summary>
        public const int BALCAOOFICINA_PRESENCIAL = 900;

        /// <summary>
        /// Workshop counter for receptive attendance (origin 31).
        /// </summary>
        public const int BALCAOOFICINA_RECEPTIVO = 901;
    }
}
