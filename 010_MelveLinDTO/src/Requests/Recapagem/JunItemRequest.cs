namespace MelveLin.DTO.Requests.Recapagem
{
    /// <summary>
    /// Item payload; id is a long here, while JunMovimentoEstoqueRequest.id is an int.
    /// </summary>
    public class JunItemRequest
    {
        /// <summary>
        /// Codigo de item no DMS
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// Nome do item
        /// </summary>
        public string descricao { get; set; }

        /// <summary>
        /// Grupo do item
        /// </summary>
        public JunGrupoRequest grupo { get; set; }

        /// <summary>
        /// Identificador da marca CAD_MARCA
        /// </summary>
        public int idMarca { get; set; }

        /// <summary>
        /// Unidade de medida do item
        /// </summary>
        public string unMedida { get; set; }

        /// <summary>
        /// Codigo de item no SOS
        /// </summary>
        public string cdItemApollo { get; set; }
    }
}
