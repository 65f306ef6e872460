/*
 * Identifies the Empresa/Revenda pair whose Passantes check-ins are loaded.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class CarregarCheckinPassantesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
