/*
 * Single visibility flag, TorreVisible, which is false unless set.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InputVisiveisEquipamentosNecessariosModel
    {
        public bool TorreVisible { get; set; }
    }
}
