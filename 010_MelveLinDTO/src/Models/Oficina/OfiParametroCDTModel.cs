/*
 * Maps one row of CDT parameters for a company and branch to its database columns, mostly service
 * types and switches. A small class supplies service-type code and description pairs for a combo
 * box. Switch-like columns use two C# types: some are strings and others nullable chars. Any
 * comparison must match the type of the property, for example "S" versus 'S'.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiParametroCDTModel
    {
        /// <summary>
        /// Only Empresa is marked [Key]; Revenda is required but is not part of the declared key.
        /// </summary>
        [Key, Required, Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("ATUALIZAR_IMPRODUTIVO")]
        public string AtualizarImprodutivo { get; set; }

        [Column("HORA_INI_FIM")]
        public string HoraIniFim { get; set; }

        [Column("HORA_PADRAO")]
        public string HoraPadrao { get; set; }

        [Column("ATUALIZAR_SERVICO_PELO_CDT")]
        public string AtualizarServicoPeloCDT { get; set; }

        /// <summary>
        /// Besides the two identifiers, TipoServico is the only required column; every other column
        /// may be left null.
        /// </summary>
        [Required]
        [Column("TIPO_SERVICO")]
        public string TipoServico { get; set; }

        /// <summary>
        /// Tolerancia is decimal while ValTPRGar and PercMinTrabOsGar are double. C# has no
        /// implicit conversion between these types, so arithmetic mixing them needs an explicit
        /// cast.
        /// </summary>
        [Column("TOLERANCIA")]
        public decimal? Tolerancia { get; set; }

        [Column("SITUACAO_ULTIMO_CDT")]
        public string SituacaoUltimoCDT { get; set; }

        /// <summary>
        /// Nullable, so a row whose column holds no date maps to null.
        /// </summary>
        [Column("DATA_ULTIMO_CDT")]
        public DateTime? DataUltimoCDT { get; set; }

        [Column("HORA_CENTESIMAL")]
        public string HoraCentesimal { get; set; }

        [Column("FECHAR_SERVICO_LANCHE")]
        public string FecharServicoLanche { get; set; }

        [Column("MOSTRAR_TPR_POR_LCTO")]
        public string MostrarTprPorLcto { get; set; }

        [Column("ALTERAR_DESCRICAO_MO")]
        public string AlterarDescricaoMO { get; set; }

        [Column("TIPO_SERVICO_FERIAS")]
        public string TipoServicoFerias { get; set; }

        [Column("CONSIDERAR_MINUTO_TP")]
        public string ConsiderarMinutoTP { get; set; }


        /// <summary>
        /// SomarTprPorLcto is a char? while its neighbour MostrarTprPorLcto is a string, so code
        /// handling both must compare each in its own type.
        /// </summary>
        [Column("SOMAR_TPR_POR_LCTO")]
        public char? SomarTprPorLcto { get; set; }

        [Column("TIPO_SERVICO_TREINAMENTO")]
        public string TipoServicoTreinamento { get; set; }

        [Column("TIPO_SERVICO_CURSO")]
        public string TipoServicoCurso { get; set; }

        [Column("TIPO_SERVICO_FALTA")]
        public string TipoServicoFalta { get; set; }

        [Column("BLOQUEAR_SERVICO_GARANTIA")]
        public char? BloquearServicoGarantia { get; set; }

        [Column("DIMINUIR_TPR_GAR")]
        public char? DiminuirTPRGar { get; set; }

        [Column("VAL_TPR_GAR")]
        public double? ValTPRGar { get; set; }

        [Column("BLOQUEAR_LCTO_CDT")]
        public char? BloquearLctoCDT { get; set; }

        [Column("AJUSTAR_HOR_AGENDA_MEC")]
        public char? AjustarHorAgendaMec { get; set; }

        [Column("FECHAR_CDT_SABADO")]
        public char? FecharCDTSabado { get; set; }

        [Column("APONTAMENTO_CODBARRAS")]
        public char? ApontamentoCodbarras { get; set; }

        [Column("PERC_MIN_TRAB_OS_GAR")]
        public double? PercMinTrabOsGar { get; set; }

        [Column("TIPO_SERVICO_AFASTADO")]
        public string TipoServicoAfastado { get; set; }

        [Column("TIPO_SERVICO_GERAL_MECANICA")]
        public string TipoServicoGeralMecanica { get; set; }

        [Column("TIPO_SERVICO_OUTROS")]
        public string TipoServicoOutros { get; set; }

        [Column("LANCAR_HORA_EXTRA")]
        public char? LancarHoraExtra { get; set; }

        [Column("INSERE_CHIP_AGENDAMENTO")]
        public char? InsereChipAgendamento { get; set; }

        [Column("TIPO_SERVICO_DESLOCAMENTO")]
        public string TipoServicoDeslocamento { get; set; }

        [Column("TIPO_SERVICO_SCA_ASSISTANCE")]
        public string TipoServicoScaAssistance { get; set; }

        [Column("TIPO_SERVICO_EXTERNOS")]
        public string TipoServicoExternos { get; set; }

        [Column("TIPO_SERVICO_COMP_HORAS")]
        public string TipoServicoCompHoras { get; set; }

        /// <summary>
        /// UsaRateioMultServ is a string, unlike the char? switches around it.
        /// </summary>
        [Column("USA_RATEIO_MULT_SERV")]
        public string UsaRateioMultServ { get; set; }

        [Column("BLOQUEAR_LCTO_CDT_SEM_QUADRO")]
        public char? BloquearLctoCDTSemQuadro { get; set; }

    }

    /// <summary>
    /// The property names start in lowercase, so a serializer that keeps member names emits
    /// tipoServico and descricaoTipoServico. The code is required and the description is optional.
    /// </summary>
    public class ComboboxCDT
    {
        [Required]
        public string tipoServico { get; set; }
        public string descricaoTipoServico { get; set; }
    }
}
