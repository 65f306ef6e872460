/*
 * Defines the request and result shapes for SalvaOs and ValidaSalvaOs, plus the flag set returned
 * in SalvaOsResult.ControleTela. SalvaOsRequest bundles keys, two strings and many nested objects
 * and lists. ValidaSalvaOsRequest repeats only Empresa, Revenda, NroOs and DadosOfiOrdemServico.
 * RetornoVariaveis appears as RetornoCampos on both SalvaOsRequest and SalvaOsResult, so the same
 * shape can travel out and back. No member has an initializer, so every default is null, 0 or
 * false.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace MelveLin.DTO.Models.Oficina
{
    public class SalvaOsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int NroOs { get; set; }
        public int Usuario { get; set; }
        public string PerguntaConfirmarFechamento { get; set; }
        public string InfoMotivoAlteracao { get; set; }
        public RetornoVariaveis RetornoCampos { get; set; }
        public OfiOrdemServicoModel DadosOfiOrdemServico { get; set; }
        public OfiAtendimentoAux DadosOfiAtendimento { get; set; }
        public OfiOrdemServicoItemResponse ItemOs { get; set; }
        public MntDadosGeraisParametrosAux Parametros { get; set; }
        /// <summary>
        /// Both lists are null until assigned, so readers must handle null as well as an empty
        /// list.
        /// </summary>
        public List<OfiPecaOS> DadosConsultaPecasOS { get; set; }
        public List<OfiAtendimentoAuxiliar> DadosConsultaServicoOS { get; set; }
        /// <summary>
        /// Fabrica.Scania resolves through the enclosing MelveLin.DTO.Models namespace. It is
        /// therefore the same ScaOrdemServicoMotoristaModel that VerificaEncerramentoOsRequest
        /// imports with a using.
        /// </summary>
        public Fabrica.Scania.ScaOrdemServicoMotoristaModel DadosMotoristaScania { get; set; }
    }

    public class ValidaSalvaOsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public OfiOrdemServicoModel DadosOfiOrdemServico { get; set; }
    }

    /// <summary>
    /// A single flag, which reads false when a result is built without setting it.
    /// </summary>
    public class ValidaSalvaOsResult
    {
        public bool AbrirTelaSelecionaMotivo { get; set; }
    }

    public class SalvaOsResult
    {
        public string MensagemAlerta { get; set; }
        public string MensagemSucesso { get; set; }
        public RetornoVariaveis RetornoCampos { get; set; }
        public ControleCamposVisiveisSalvarModel ControleTela { get; set; }
    }

    /// <summary>
    /// Thirty-three bool flags with no initializers, so any flag a producer does not set arrives as
    /// false. A consumer cannot tell an unset flag from an explicit false.
    /// </summary>
    public class ControleCamposVisiveisSalvarModel
    {
        public bool DepServicoFranquia { get; set; }
        public bool SerDepPecasFranquia { get; set; }
        public bool DepPecasFranquia { get; set; }
        public bool TotalFaturado { get; set; }
        public bool DepDebtoPecas { get; set; }
        public bool LimpaDepServicoFranquia { get; set; }
        public bool LimpaDepPecasFranquia { get; set; }
        public bool LANRERIATipoGarantia { get; set; }
        public bool FCAMOPrincipal { get; set; }
        public bool LANRERIABtnMOPrincipal { get; set; }
        public bool LANRERIALocalInconv { get; set; }
        public bool LANRERIASubsMotor { get; set; }
        public bool LANRERIADiagnostico { get; set; }
        public bool LANRERIACompReg { get; set; }
        public bool LANRERIARespCompDiag { get; set; }
        public bool LANRERIADtaAcompanhamento { get; set; }
        public bool LANRERIAFabComunic { get; set; }
        public bool LANRERIARespFabComunic { get; set; }
        public bool LANRERIADtaFabComunic { get; set; }
        public bool BtnSalva { get; set; }
        public bool BtnAltera { get; set; }
        public bool PoliticaPreco { get; set; }
        public bool BtnCalcularPolitica { get; set; }
        public bool MelhorPeriodoHabilitado { get; set; }
        public bool HorarioHabilitado { get; set; }
        public bool PessoaContatoHabilitado { get; set; }
        public bool RadioMelhorTelefoneHabilitado { get; set; }
        public bool Ddd1Habilitado { get; set; }
        public bool Telefone1Habilitado { get; set; }
        public bool Ddd2Habilitado { get; set; }
        public bool Telefone2Habilitado { get; set; }
        public bool Ddd3Habilitado { get; set; }
        public bool Telefone3Habilitado { get; set; }
    }
}
