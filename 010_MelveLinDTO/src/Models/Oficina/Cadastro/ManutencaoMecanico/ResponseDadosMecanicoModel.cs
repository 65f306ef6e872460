/*
 * Response for one mechanic: the read model, a status and ID pair in DadosSimovaModel, and arrays
 * of specialties and goals.
 */
namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class ResponseDadosMecanicoModel
    {
        public DadosMecanicoModel DadosMecanico { get; set; }
        public DadosSimovaModel DadosSimova { get; set; }
        public EspecialidadeMecanicoModel[] Especialidades { get; set; }
        public ObjetivoMecanicoModel[] Objetivos { get; set; }
    }

    public class DadosSimovaModel
    {
        public string Status { get; set; }
        public string IdSimova { get; set; }
    }
}
