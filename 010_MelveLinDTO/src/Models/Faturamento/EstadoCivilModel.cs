namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe de retorno dos campos de estado cívil do cliente
    /// </summary>
    public class EstadoCivilModel
    {
        /// <summary>
        /// Codigo do estado cívil
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Descrição do estado cívil
        /// </summary>
        public string Descricao { get; set; }
    }
}
