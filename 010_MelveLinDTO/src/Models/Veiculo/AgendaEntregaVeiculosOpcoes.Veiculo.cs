namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Options of the delivery schedule filters (AgendaEntregaVeiculosModel/Request), as their int
    /// fields carry them.
    /// </summary>
    public static class AgendaEntregaVeiculosOpcoes
    {
        /// <summary>
        /// New/used filter (NovoUsado); numbered as EnumNovoUsado (Novo 0, Usado 1). Null filters
        /// nothing.
        /// </summary>
        public enum Motivos
        {
            Novo = 0,
            Usado = 1
        }

        // codes made out: no file shows them; set to the database's values
        /// <summary>
        /// How the seller's name is shown (NomeVendedor): Reduzido keeps the first name only.
        /// </summary>
        public enum NomeVendedor
        {
            Reduzido = 1
        }

        // codes made out: no file shows them; set to the database's values
        /// <summary>
        /// How the client's name is shown (NomeCliente): Reduzido keeps the first name only.
        /// </summary>
        public enum NomeCliente
        {
            Reduzido = 1
        }
    }
}
