/*
 * One specialty of a mechanic and its grade, keyed by Empresa, Revenda and Mecanico, plus the
 * specialty's description.
 */
namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class EspecialidadeMecanicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int Especialidade { get; set; }
        public int Nota { get; set; }
        public string DesEspecialidade { get; set; }
    }
}
