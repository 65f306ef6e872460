/*
 * Holds only the seller code for the vehicle block.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech
{
    public class BematechOrcamentoVeiculoModel
    {
        public int Vendedor { get; set; }
    }
}
