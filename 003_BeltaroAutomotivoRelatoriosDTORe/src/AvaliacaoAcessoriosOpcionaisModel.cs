/*
 * Flat record carrying nullable Empresa and Avaliacao numbers, the strings Modelo, OpcionalPub and
 * DesOpcional, and a nullable long Opcional.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class AvaliacaoAcessoriosOpcionaisModel
    {
        public int? Empresa { get; set; }
        public int? Avaliacao { get; set; }
        public string Modelo { get; set; }
        public string OpcionalPub { get; set; }
        public string DesOpcional { get; set; }
        public long? Opcional { get; set; }
    }
}
