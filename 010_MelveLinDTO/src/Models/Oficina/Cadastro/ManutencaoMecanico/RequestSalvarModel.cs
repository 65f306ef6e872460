/*
 * Save request that combines mechanic data with arrays of specialties and goals, each using the
 * input models.
 */
namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class RequestSalvarModel
    {
        public InputMecanicoModel DadosMecanico { get; set; }
        public InputEspecialidadeMecanicoModel[] Especialidades { get; set; }
        public InputObjetivoMecanicoModel[] Objetivos { get; set; }
    }
}
