/*
 * Result holding only an integer Error value.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerDefineMensagemComoLidaModel
    {
        public int Error { get; set; }
    }
}
