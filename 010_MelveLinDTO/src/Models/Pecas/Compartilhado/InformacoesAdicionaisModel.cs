/*
 * Gathers the additional-information inputs of an invoice for an attendance: origin, transport and
 * freight, presence indicator, final-consumer flag and exemption reason. Four of the coded fields
 * have a matching List<ListaSelectModel>. Validation comes only from attributes.
 * NotaEmpenhoVisivel is the one derived value and is recomputed from MotivoDesoneracao on every
 * read. CodigoDRGVisivel and the Desabilitado flags are plain settable properties.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class InformacoesAdicionaisModel: DadosIdentificacaoAtendimentoModel
    {
        /// <summary>
        /// Origem is a non-nullable char, so it is always validated: only one of the ten letters
        /// passes, and the unset null character fails.
        /// </summary>
        [RegularExpression("[AEFGILOPRV]", ErrorMessage = "A -> Autogiro " +
            " E -> Externa " +
            " F -> Franquia " +
            " G -> Garantia " +
            " I -> Interna " +
            " L -> Descricão Livre " +
            " O -> Oficina " +
            " P -> Pecas " +
            " R -> revisão " +
            " V -> Veiculos")]
        public char Origem { get; set; }

        [Range(0, 99)]
        public int? ViaTransporte { get; set; }


        [Range(0, 999)]
        public int? ObservacaoPadrao { get; set; }

        public List<ListaSelectModel> ListaObservacaoPadrao { get; set; }

        [Range(0, 99999999)]
        public int? Transportador { get; set; }
        
        /// <summary>
        /// Limited to seven characters, unlike PlacaTransportador in DadosTransporteModel, which
        /// has no length limit.
        /// </summary>
        [MaxLength(7)]
        public string PlacaTransportador { get; set; }


        /// <summary>
        /// Null skips the pattern; a set value must be exactly one of the six letters.
        /// </summary>
        [RegularExpression("[EDTSFG]", ErrorMessage = "E->Emitente " +
        " D->Destinatario " +
        " T->Terceiro " +
        " S->Sem Frete " +
        " F->Vei. Proprio Emit" +
        " G->Vei. Proprio Dest")]
        public char? FretePorConta { get; set; }

        public decimal? ValorFrete { get; set; }

        public decimal? ValorSeguro { get; set; }

        public decimal? ValorEncargosFinanceiros { get; set; }

        public decimal? ValorEmbalagem { get; set; }

        public string Cidade { get; set; }

        public string Uf { get; set; }

        public string CodigoANTT { get; set; }

        /// <summary>
        /// Both attributes apply. The number is converted to text and the pattern needs a whole
        /// match, so only 1, 2, 3, 4 or 9 pass. For example, 12 meets the Range but fails the
        /// pattern.
        /// </summary>
        [Range(0, 99)]
        [RegularExpression("[12349]", ErrorMessage = "1 -> Operacão presencial " +
        " 2 -> Operacão não presencial, pela Internet " +
        " 3 -> Operacão não presencial, Teleatendimento " +
        " 4 -> NFC-e em operacão com entrega em domicilio " +
        " 9 -> Operacão não presencial, outros")]
        public int? IndicadorPresenca { get; set; }

        public List<ListaSelectModel> ListaIndicadorPresenca { get; set; }


        /// <summary>
        /// Null is allowed; otherwise only S or N passes.
        /// </summary>
        [RegularExpression("[NS]", ErrorMessage = "S -> E Consumidor Final " +
        " N -> Não e Consumidor Final")]
        public char? ConsumidorFinal { get; set; }

        [Range(0, 99)]
        public MotivoDesoneracaoEnum? MotivoDesoneracao { get; set; }
        public List<ListaSelectModel> ListaMotivoDesoneracao { get; set; }

        public List<ListaSelectModel> ListaViaTransporte { get; set; }

        [MaxLength(22)]
        public string NotaEmpenho { get; set; }

        /// <summary>
        /// Read-only and computed: it is true only when MotivoDesoneracao is set and equals VendaOrgaoPublico (a sale to a public body,
        /// which carries the note of commitment).
        /// Null gives false.
        /// </summary>
        public bool NotaEmpenhoVisivel
        {
            get
            {
                // Checked first because reading Value on an empty nullable throws
                // InvalidOperationException.
                if (MotivoDesoneracao.HasValue)
                    return MotivoDesoneracao.Value == MotivoDesoneracaoEnum.VendaOrgaoPublico;

                return false;
            }
        }

        [MaxLength(20)]
        public string CodigoDRG { get; set; }

        /// <summary>
        /// Unlike NotaEmpenhoVisivel, this flag is not derived and must be set by whoever fills the
        /// model.
        /// </summary>
        public bool CodigoDRGVisivel { get; set; }

        public string TextoIndicaPresenca { get; set; }
        
        /// <summary>
        /// TMP_COMPROMISSO Horário da coleta/entrega
        /// </summary>
        public int? HorarioColeta { get; set; }

        [MaxLength(20)]
        public string EspecieVolume { get; set; }

        public double? PesoLiquido { get; set; }

        public double? PesoBruto { get; set; }

        public decimal? QuantidadeVolumes { get; set; }

        [MaxLength(20)]
        public string Marca { get; set; }


        public long? Numero { get; set; }

        public bool HorarioColetaDesabilitado { get; set; }

        public bool FretePorContaDesabilitado { get; set; }

        public bool ValorFreteDesabilitado { get; set; }
    }
}
