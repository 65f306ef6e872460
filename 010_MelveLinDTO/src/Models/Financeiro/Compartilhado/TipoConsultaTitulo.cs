namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    /// <summary>
    /// The filters of FinTituloModulo.ObterFinTituloGenerico (indiceCondicao), named by what the
    /// proposal's financial query looks for: 1 the titles of the operation other than the type;
    /// 2 the title of the proposal by type and duplicate; 3 a title by its key and client; 4 a
    /// title of the operation by type and value; 5 by identification, description and condition;
    /// 6 by value, type and condition; 7 as 4.
    /// </summary>
    public static class TipoConsultaTitulo
    {
        // codes made out: no file shows them; set to the database's values
        public const int OperacaoRelacionada = 1;
        public const int FinTituloAdiantamento = 2;
        public const int TituloPagarGenerico = 3;
        public const int TituloMulta = 4;
        public const int TituloAgrupado = 5;
        public const int TituloReceberGenerico = 6;
        public const int TituloReceberCreditoADM = 7;
    }
}
