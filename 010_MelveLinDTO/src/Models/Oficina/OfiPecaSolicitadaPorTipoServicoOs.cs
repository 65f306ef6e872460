using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Looks up requested parts by service type on an order, keyed to one stock item and one
    /// client.
    /// </summary>
    public class OfiPecaSolicitadaPorTipoServicoOs : OfiPecaSolicitadaBaseModel
    {
        /// <summary>
        /// Código do item no estoque
        /// </summary>
        public int ItemEstoque { get; set; }

        public int Cliente { get; set; }
    }
}
