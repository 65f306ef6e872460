namespace MelveLin.Geral.Modulos
{
    public partial class MovimentaItemModulo
    {
        /// <summary>
        /// The form without a processing date (the parts callers that only read a quantity, quantidade 0): the same
        /// as passing none (null).
        /// </summary>
        public double MovimentaItem(int empresa, int revenda, int codigoItem, string campo, string opcao, double quantidade)
        {
            return MovimentaItem(empresa, revenda, codigoItem, campo, opcao, quantidade, null);
        }
    }
}
