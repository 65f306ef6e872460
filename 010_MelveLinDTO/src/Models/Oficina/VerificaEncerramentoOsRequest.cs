/*
 * Request and result shapes for VerificaEncerramentoOs, plus three small nested types. The request
 * carries int keys, many strings and three nested objects: OfiOrdemServicoModel,
 * ModalIncluiPeriodicoRequest and the imported ScaOrdemServicoMotoristaModel. The result returns
 * one bool and two optional payloads, InicializaModalEncerramentoOs and
 * InicializaModalIncluiPeriodicoResult, which stay null unless the producer fills them.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class VerificaEncerramentoOsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int ClienteEmissaoNf { get; set; }
        public string BoxScania { get; set; }
        public string AcompanhamentoOrdemServico { get; set; }
        /// <summary>
        /// Only these two request members are nullable, so a missing MelhorPeriodoOrdemServico or
        /// Horario stays null. Omitted ints arrive as 0 and bools as false.
        /// </summary>
        public int? MelhorPeriodoOrdemServico { get; set; }
        public DateTime? Horario { get; set; }
        public string CategoriaOs { get; set; }
        public bool FechaOSVencida { get; set; }
        public int VendedorAtendimento { get; set; }
        public string TipoManutencao { get; set; }
        public string TipoOsFordCam { get; set; }
        public string MotivoOSFordCam { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public int EmpresaServicoRequisitado { get; set; }
        public int RevendaServicoRequisitado { get; set; }
        /// <summary>
        /// This is a long, unlike the int NroOs members elsewhere, so storing it in an int needs an
        /// explicit cast, which overflows above 2,147,483,647.
        /// </summary>
        public long NroOsServicoRequisitado { get; set; }
        public string PerguntaContratoManutencao { get; set; }

        public OfiOrdemServicoModel DadosOfiOrdemServico { get; set; }
        public ModalIncluiPeriodicoRequest DadosIncluiPeriodico { get; set; }
        public ScaOrdemServicoMotoristaModel DadosMotoristaScania { get; set; }
    }

    public class VerificaEncerramentoOsResult
    {
        public bool ContinuaEncerramentoOs { get; set; }
        public InicializaModalEncerramentoOs InicializaEncerramentoOs { get; set; }
        public InicializaModalIncluiPeriodicoResult InicializaIncluiPeriodico { get; set; }
    }

    public class ModalIncluiPeriodicoRequest
    {
        public int TipoRevisaoServico { get; set; }
    }

    public class InicializaModalEncerramentoOs
    {
        public bool Seguradora { get; set; }
        public int ClienteSeguradora { get; set; }
    }

    public class InicializaModalIncluiPeriodicoResult
    {
        public string Chassi { get; set; }
        public bool MostrarDepartamento { get; set; }
        public string Maodeobra { get; set; }
    }
}
