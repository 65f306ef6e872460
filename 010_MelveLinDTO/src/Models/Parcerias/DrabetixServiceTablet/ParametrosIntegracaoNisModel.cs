/*
 * Holds integration settings and the shapes exchanged with the remote service: recall queries and
 * results, test-drive and delivery items, and lead validation data. ParametrosIntegracaoNisModel
 * turns a stored char flag into IsProducao, which picks between sandbox and production endpoints
 * for leads, test drives and deliveries; the recall and token endpoints are fixed. Lists in the
 * result models start empty, and JsonIgnore keeps selected fields out of Newtonsoft.Json
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet
{
    public class BaseRetornoModel
    {
        public string Mensagem { get; set; }
        public string IdProtocolo { get; set; }
    }

    public class ParametrosIntegracaoNisModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        /// <summary>
        /// A raw nullable flag: null, 'N', lowercase 's' or any other char makes IsProducao false,
        /// which selects the sandbox endpoints below.
        /// </summary>
        public char? IsProducaoDB { get; set; }
        public bool IsProducao => IsProducaoDB == 'S' && IsProducaoDB == 'S';

        /// <summary>
        /// These three endpoints are constants and ignore IsProducao.
        /// </summary>
        public string UrlRecallUpdate => "https://na1.ai.dm-us.informaticacloud.com/active-bpel/rt/p_SERVTAB-WS-REU001_Recall_Update";
        public string UrlTokenArquivoRecall => "https://cognito-idp.us-east-1.amazonaws.com/";
        public string UrlArquivoRecallS3 => "https://recall-files.example/file/";
        /// <summary>
        /// Recomputed on each read, so changing IsProducaoDB switches the endpoint at once; for
        /// example, IsProducaoDB = 'S' gives the production lead endpoint and null gives the
        /// sandbox one.
        /// </summary>
        public string UrlLeadsCliente => !IsProducao
            ? "https://apigw-pod1.dm-us.informaticacloud.com/t/alliance.sandbox.com/p-WS-DDT003-get-customer-leads"
            : "https://apigw-pod1.dm-us.informaticacloud.com/t/alliance.prd.com/p-WS-DDT003-get-customer-leads"
        ;
        public string UrlTestDrive => !IsProducao
            ? "https://apigw-pod1.dm-us.informaticacloud.com/t/alliance.sandbox.com/p-WS-DDT004-get-test-drive"
            : "https://apigw-pod1.dm-us.informaticacloud.com/t/alliance.prd.com/p-WS-DDT004-get-test-drive"
        ;
        public string UrlEntregaVeiculo => !IsProducao
            ? "https://apigw-pod1.dm-us.informaticacloud.com/t/alliance.sandbox.com/p-WS-DDT005-get-delivery"
            : "https://apigw-pod1.dm-us.informaticacloud.com/t/alliance.prd.com/p-WS-DDT005-get-delivery"
        ;
        public int OrigemTrafego { get; set; }
        public int? UsuarioMensagem { get; set; }
    }

    public class ParametrosConsultaRecallModel
    {
        /// <summary>
        /// The page is kept as text and starts at "1". These fields line up with ServiceFilterModel
        /// (PAG, DT_START, DT_END, CD_CHASSI, NM_COUNTRY, CD_PLATE_LICENSE), whose country also
        /// defaults to "Brasil". The dates there are strings, so moving values across needs a
        /// date-to-text format.
        /// </summary>
        public string Pagina { get; set; } = "1";
        public DateTime? DtFim { get; set; }
        public DateTime? DtInicio { get; set; }
        public string Chassi { get; set; } = "";
        public string Pais { get; set; } = "Brasil";
        public string Placa { get; set; } = "";
    }

    public class RetornoConsultaRecallModel : BaseRetornoModel
    {
        /// <summary>
        /// Initialized so a new result exposes an empty list instead of null;
        /// RetornoTestDriveModel.Itens does the same.
        /// </summary>
        public List<RetornoRecallUpdateItemModel> ListaRecall { get; set; } = new();
    }

    public class RetornoRecallUpdateItemModel
    {
        /// <summary>
        /// Excluded from JSON in both directions. The computed Ativo is serialized in its place and
        /// is true only for 'S', so the default char value gives false.
        /// </summary>
        [JsonIgnore]
        public char AtivoDB { get; set; }
        public int ID { get; set; }
        public bool Ativo => AtivoDB == 'S';
        public string CodModelo { get; set; }
        public string AnoModelo { get; set; }
        public string AnoFabricacao { get; set; }
        public string Chassi { get; set; }
        public string CdPfpRecall { get; set; }
        public string Boletim { get; set; }
        public string Placa { get; set; }
        public string NomeModelo { get; set; }
        public string DescricaoRecall { get; set; }
        public string Montadora { get; set; }
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public long? Contato { get; set; }
    }

    public class ParametrosDealerModel
    {
        /// <summary>
        /// Required cannot fail on a non-nullable DateTime, so an unset date stays
        /// DateTime.MinValue and still passes validation.
        /// </summary>
        [Required]
        public DateTime DataInicio { get; set; }
        [Required]
        public DateTime DataFim { get; set; }
    }

    public class ItemRetornoTestDriveModel
    {
        public string IdDocumento { get; set; }
        public string NomeModelo { get; set; }
        public string DescricaoModelo { get; set; }
        public string EIM { get; set; }
        public DateTime DataTestDrive { get; set; }
        public string Observacao { get; set; }
        public string NroAtendimentoDdt { get; set; }
        public string Chassi { get; set; }
    }

    public class RetornoTestDriveModel: BaseRetornoModel
    {
        public List<ItemRetornoTestDriveModel> Itens { get; set; } = new();
    }

    public class ItemRetornoEntregaVeiculoModel
    {
        public string CpfCliente { get; set; }
        public string Chassi { get; set; }
        public DateTime DataEntrega { get; set; }
        public string CpfEntregador { get; set; }
        public string NroAtendimentoDdt { get; set; }
    }

    public class NisValidaLeadModel
    {
        /// <summary>
        /// Left out of JSON output and ignored when reading JSON, so it can only be set in code.
        /// </summary>
        [JsonIgnore]
        public string CgcCpf { get; set; }
        public char AtivoPassivo { get; set; }
        public string Observacoes { get; set; }
        public long Contato { get; set; }
        public int? MidiaAtracao { get; set; }
        public DateTime? DtaLead { get; set; }
        public string IdDdt { get; set; }
        public string IdLead { get; set; }
    }

    public class NisValidaTestDriveModel
    {
        public string Modelo { get; set; }
        public DateTime DataTestDrive { get; set; }
    }
}
