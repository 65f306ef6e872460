/*
 * Minimal Administradora and Descricao pair without any validation attributes.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class FinLayoutCartaoSelecaoResponse
    {
        public int Administradora { get; set; }
        public string Descricao { get; set; }
    }
}
