/*
 * Holds a user's permitted discount percentage, plus nullable variants for Franquia and Mo.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class PercDescUsuarioModel
    {
        public int Usuario { get; set; }
        public double PctdescPermitido { get; set; }
        public double? PctdescPermitidoFranquia { get; set; }
        public double? PctdescPermitidoMo { get; set; }
    }
}
