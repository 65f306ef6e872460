/*
 * Data shapes for vehicle lookups by chassis or plate. There are request models for a stored
 * lookup (chassis plus query date) and for a web lookup (Empresa, Revenda, chassis, plate), and a
 * table model whose JsonRecebido column holds raw JSON text. A tree of Newtonsoft-mapped classes
 * rooted at ConsultaInfoCarModel reads that kind of JSON: SOLICITACAO carries request metadata,
 * and RESPOSTA nests the vehicle data and the PRECIFICADORES pricing blocks. Smaller models cover
 * access flags, PDF report requests and their link results.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// This is the row shape for a stored lookup, with each Column attribute naming its table
    /// column. JsonRecebido has no MaxLength, unlike the other strings here.
    /// </summary>
    public class OfiInfocarModel
    {
        /// <summary>
        /// With Required plus MaxLength(30), validation rejects a null chassis and any chassis
        /// longer than 30 characters. Placa may be null but allows at most 7 characters.
        /// </summary>
        [Required]
        [MaxLength(30)]
        [Column("CHASSI_NUMBER")]
        public string ChassiNumber { get; set; }

        /// <summary>
        /// DateTime is a value type, so Required never fails here. An unset value is
        /// DateTime.MinValue rather than null.
        /// </summary>
        [Required]
        [Column("DTA_CONSULTA")]
        public DateTime DtaConsulta { get; set; }

        [MaxLength(7)]
        [Column("PLACA")]
        public string Placa { get; set; }

        [Column("JSON_RECEBIDO")]
        public string JsonRecebido { get; set; }
    }

    /// <summary>
    /// This has the same key pair as OfiInfocarModel, ChassiNumber and DtaConsulta, without the
    /// payload, and the same validation limits.
    /// </summary>
    public class DadosConsultaLocalInfoCarRequest
    {
        [Required]
        [MaxLength(30)]
        [Column("CHASSI_NUMBER")]
        public string ChassiNumber { get; set; }

        [Required]
        [Column("DTA_CONSULTA")]
        public DateTime DtaConsulta { get; set; }
    }

    /// <summary>
    /// Empresa and Revenda are non-nullable ints, so Required passes even when they are omitted and
    /// they default to 0. Chassi and Placa carry no attributes, so nothing here requires either
    /// one.
    /// </summary>
    public class DadosConsultaWebInfoCarRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public string Chassi { get; set; }
        public string Placa { get; set; }
    }

    /// <summary>
    /// This is the root of the deserialized response. Each JsonProperty ties a property to an
    /// upper-case JSON key, so renaming the C# property keeps the mapping, but editing the
    /// attribute string changes which key binds.
    /// </summary>
    public class ConsultaInfoCarModel
    {
        [JsonProperty("SOLICITACAO")]
        public SolicitacaoModel Solicitacao { get; set; }

        [JsonProperty("RESPOSTA")]
        public RespostaInfoCarModel Resposta { get; set; }
    }

    public class BaseVenalModel
    {
        [JsonProperty("VENAL")]
        public VenalModel Venal { get; set; }
    }

    /// <summary>
    /// This class has no JsonProperty attributes, so Newtonsoft matches its keys by property name,
    /// case-insensitively by default. It pairs one DadosDoVeiculoModel with a source label and a
    /// date.
    /// </summary>
    public class DadosDoVeiculoResult
    {
        public string BaseConsulta { get; set; }

        public DateTime DataConsulta { get; set; }

        public DadosDoVeiculoModel Consulta { get; set; }
    }

    /// <summary>
    /// Every field is a string, ANO and counts such as QUANTIDADE_DE_EIXOS included, so numeric
    /// text is kept exactly as received and any parsing falls to the reader.
    /// </summary>
    public class DadosDoVeiculoModel
    {
        [JsonProperty("PROCEDENCIA")]
        public string Procedencia { get; set; }

        [JsonProperty("MUNICIPIO")]
        public string Municipio { get; set; }

        [JsonProperty("UF")]
        public string Uf { get; set; }

        [JsonProperty("PLACA")]
        public string Placa { get; set; }

        [JsonProperty("CHASSI")]
        public string Chassi { get; set; }

        [JsonProperty("SITUACAO_DO_CHASSI")]
        public string SituacaoDoChassi { get; set; }

        [JsonProperty("MARCA_MODELO")]
        public string MarcaModelo { get; set; }

        [JsonProperty("ANO")]
        public string Ano { get; set; }

        [JsonProperty("CAPACIDADE_DE_CARGA")]
        public string CapacidadeDeCarga { get; set; }

        [JsonProperty("COMBUSTIVEL")]
        public string Combustivel { get; set; }

        [JsonProperty("COR")]
        public string Cor { get; set; }

        [JsonProperty("POTENCIA")]
        public string Potencia { get; set; }

        [JsonProperty("CILINDRADAS")]
        public string Cilindradas { get; set; }

        [JsonProperty("QUANTIDADE_PASSAGEIRO")]
        public string QuantidadePassageiro { get; set; }

        [JsonProperty("TIPO_MONTAGEM")]
        public string TipoMontagem { get; set; }

        [JsonProperty("QUANTIDADE_DE_EIXOS")]
        public string QuantidadeDeEixos { get; set; }

        [JsonProperty("PBT")]
        public string Pbt { get; set; }

        [JsonProperty("CMT")]
        public string Cmt { get; set; }

        [JsonProperty("TIPO_DE_VEICULO")]
        public string TipoDeVeiculo { get; set; }

        [JsonProperty("TIPO_CARROCERIA")]
        public string TipoCarroceria { get; set; }

        [JsonProperty("N_MOTOR")]
        public string NMotor { get; set; }

        [JsonProperty("CAIXA_CAMBIO")]
        public string CaixaCambio { get; set; }

        [JsonProperty("EIXO_TRASEIRO_DIF")]
        public string EixoTraseiroDif { get; set; }

        [JsonProperty("CARROCERIA")]
        public string Carroceria { get; set; }
    }

    /// <summary>
    /// FipeModel, MolicarModel and VenalModel share MARCA_MODELO and VALOR. VALOR stays a string,
    /// so no number parsing happens during deserialization.
    /// </summary>
    public class FipeModel
    {
        [JsonProperty("CODIGO")]
        public string Codigo { get; set; }

        [JsonProperty("MARCA_MODELO")]
        public string MarcaModelo { get; set; }

        [JsonProperty("VALOR")]
        public string Valor { get; set; }
    }

    /// <summary>
    /// FipesModel holds a single FipeModel under FIPE, while MolicarsModel holds a list. A JSON
    /// array under FIPE cannot bind to this single object and makes Newtonsoft throw.
    /// </summary>
    public class FipesModel
    {
        [JsonProperty("FIPE")]
        public FipeModel Fipe { get; set; }
    }

    public class InfocarCodificacaoXmlModel
    {
        [JsonProperty("DADOS_DO_VEICULO")]
        public DadosDoVeiculoModel DadosDoVeiculo { get; set; }

        [JsonProperty("PRECIFICADORES")]
        public PRECIFICADORES Precificadores { get; set; }
    }

    public class MolicarModel
    {
        [JsonProperty("CODIGO")]
        public string Codigo { get; set; }

        [JsonProperty("MARCA_MODELO")]
        public string MarcaModelo { get; set; }

        [JsonProperty("VALOR")]
        public string Valor { get; set; }
    }

    /// <summary>
    /// MOLICAR must be a JSON array here. If the key is absent, Molicar is null, not an empty list.
    /// </summary>
    public class MolicarsModel
    {
        [JsonProperty("MOLICAR")]
        public List<MolicarModel> Molicar { get; set; }
    }

    /// <summary>
    /// Groups the three pricing blocks. Any key absent from the JSON leaves its property null, so
    /// each block needs its own null check.
    /// </summary>
    public class PRECIFICADORES
    {
        [JsonProperty("FIPES")]
        public FipesModel Fipes { get; set; }

        [JsonProperty("MOLICARS")]
        public MolicarsModel Molicars { get; set; }

        [JsonProperty("BASE_VENAL")]
        public BaseVenalModel BaseVenal { get; set; }
    }

    public class RespostaInfoCarModel
    {
        [JsonProperty("INFOCAR_CODIFICACAO_XML")]
        public InfocarCodificacaoXmlModel InfocarCodificacaoXml { get; set; }
    }

    /// <summary>
    /// Request metadata. All five values, TEMPO and HORARIO included, stay strings with no date or
    /// number parsing.
    /// </summary>
    public class SolicitacaoModel
    {
        [JsonProperty("DADO")]
        public string Dado { get; set; }

        [JsonProperty("NUMERO_RESPOSTA")]
        public string NumeroResposta { get; set; }

        [JsonProperty("TEMPO")]
        public string Tempo { get; set; }

        [JsonProperty("MENSAGEM")]
        public string Mensagem { get; set; }

        [JsonProperty("HORARIO")]
        public string Horario { get; set; }
    }

    public class VenalModel
    {
        [JsonProperty("COD_LINHA")]
        public string CodLinha { get; set; }

        [JsonProperty("MARCA_MODELO")]
        public string MarcaModelo { get; set; }

        [JsonProperty("VALOR")]
        public string Valor { get; set; }
    }

    /// <summary>
    /// Holds a user and key pair beside three independent booleans, so either PDF flag can be set
    /// without the other.
    /// </summary>
    public class ValidaAcessoModel
    {
        public bool AcessoInfocar { get; set; }
        public string UserInfocar { get; set; }
        public string KeyInfocar { get; set; }
        public bool SolicitPdfAvaliacao { get; set; }
        public bool SolicitPdfSeguimento { get; set; }
    }

    /// <summary>
    /// Empresa and Revenda are required ints. The four strings are nullable and carry no
    /// validation, so this model does not enforce that Chassi or Placa is present.
    /// </summary>
    public class FichaPDFRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public string? Chassi { get; set; }
        public string? Placa { get; set; }
        public string? Uf { get; set; }
        public string? PerguntaRecuperarConsulta { get; set; }
    }

    public class ConsultaFichaPDFResult
    {
        public string Link { get; set; }
    }

    /// <summary>
    /// Adds a Result flag to the inherited Link, so one object returns both a status and a link.
    /// </summary>
    public class ConsultaPDFPendenteResult : ConsultaFichaPDFResult
    {
        public bool Result { get; set; }
    }
}
