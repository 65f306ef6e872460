/*
 * Data shapes for part substitution. A query by manufacturer code returns an item's details
 * together with per-Revenda stock info and a monthly demand history.
 * RealizaSubstituicaoPecasRequest pairs the substituted and substitute items, both in that same
 * response shape, with confirmation answers, the chosen tax codes and the modal settings.
 * GeraMovimentoRequest wraps that request with the movement parameters. Two small requests carry
 * the item keys for updating the substitution link.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    ///<summary>
    /// Class ConsultaPecItemEstoqueSubstituicaoResquest.
    /// </summary>
    public class ConsultaPecItemEstoqueSubstituicaoResquest
    {
        /// <summary>
        /// The keys are nullable, so an omitted one arrives as null; the manufacturer code is the
        /// search text.
        /// </summary>
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public string CodigoFabricante { get; set; }
    }

    public class ConsultaPecItemEstoqueSubstituicaoResponse
    {
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        /// <summary>
        /// Nullable, so an item with no substitute recorded reports null, while the other item keys
        /// are plain ints.
        /// </summary>
        public int? ItemEstoqueSubstituto { get; set; }
        public string DesItemEstoque { get; set; }
        public System.DateTime? DtaDoCadastro { get; set; }
        public System.Nullable<long> PosicaoFiscal { get; set; }
        public string DesGrupo { get; set; }
        public string DesCategoria { get; set; }
        public char? CodigoSpeeder { get; set; }
        public int CodigoTributacaoS { get; set; }
        public string DesCodigoTributacaoS { get; set; }
        public int CodigoTributacaoE { get; set; }
        public string DesCodigoTributacaoE { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        /// <summary>
        /// PrecoAlternativo is the only nullable price, so it can be absent while the other prices
        /// read 0.
        /// </summary>
        public decimal? PrecoAlternativo { get; set; }
        public decimal PrecoCusto { get; set; }
        public decimal PrecoGarantia { get; set; }
        /// <summary>
        /// Both lists start empty on construction, so code adding rows needs no null check and a
        /// new response serializes empty arrays rather than null.
        /// </summary>
        public List<InfoItemRevenda> InformacaoItemRevenda { get; set; } = new List<InfoItemRevenda>();
        public List<ItemDemandasHistorica> DemandaHistorica { get; set; } = new List<ItemDemandasHistorica>();
    }

    public class InfoItemRevenda
    {
        public double DemandaBalcao { get; set; }
        public double DemandaTelemark { get; set; }
        public double DemandaOficina { get; set; }
        public System.DateTime? DtaPrimEntrada { get; set; }
        public System.DateTime? DtaUltEntrada { get; set; }
        public System.DateTime? DtaUltCompra { get; set; }
        public System.DateTime? DtaSaida { get; set; }
        public double QtdContabil { get; set; }
        /// <summary>
        /// The ABC and XYZ classes are single chars here but strings on ItemDemandasHistorica, so
        /// comparing the two needs a conversion; an unset char reads '\0'.
        /// </summary>
        public char ClassAbc { get; set; }
        public char ClassXyz { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        public decimal BaseIcmsRetido { get; set; }
        /// <summary>
        /// ItemEstoque lets each stock row be matched back to its item.
        /// </summary>
        public int ItemEstoque { get; set; }
    }

    public class ItemDemandasHistorica
    {
        public int Ano { get; set; }
        public int Mes { get; set; }
        public double DemandaBalcao { get; set; }
        /// <summary>
        /// DemandaBalcao is a double while the other demand counts here are ints, whereas
        /// InfoItemRevenda keeps all three as doubles.
        /// </summary>
        public int DemandaOficina { get; set; }
        public int DemandaTelemark { get; set; }
        public int OcorrenciaVendas { get; set; }
        public decimal? TaxaEsgotamento { get; set; }
        public string ClassAbc { get; set; }
        public string ClassXyz { get; set; }
    }

    public class RetornaCategoriaTipo
    {
        /// <summary>
        /// Required never rejects a non-nullable char, so only TipoCategoria can actually be
        /// absent.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required]
        public char Identificacao { get; set; }
        public char? TipoCategoria { get; set; }
    }

    public class RealizaSubstituicaoPecasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// The confirmation answers travel as plain strings, one per prompt named by the property.
        /// </summary>
        public string PerguntaConfirmaSubstituicaoClassificacaoFiscalDiferente { get; set; }
        public string PerguntaConfirmacaoItemJaSubstituido { get; set; }
        public int ComboBoxCodigoTributacaoSaida { get; set; }
        public int ComboBoxCodigoTributacaoEntrada { get; set; }
        /// <summary>
        /// Both sides use the substitution response type, so a request carries full details, lists
        /// included, for both items.
        /// </summary>
        public ConsultaPecItemEstoqueSubstituicaoResponse ItemSubstituido { get; set; }
        public ConsultaPecItemEstoqueSubstituicaoResponse ItemSubstituto { get; set; }
        public ModalSubstituicaoPecasResult ResultModalSubstituicao { get; set; }
    }

    public class GeraMovimentoRequest
    {
        /// <summary>
        /// Processo starts at 'S' on construction, while every other char here starts at '\0'.
        /// </summary>
        public char Processo { get; set; } = 'S';
        public RealizaSubstituicaoPecasRequest Request { get; set; }
        public string TransacaoEntrada { get; set; }
        public string TransacaoSaida { get; set; }
        /// <summary>
        /// Departamento is an int here but a string on ModalSubstituicaoPecasResult, so moving the
        /// modal value into this request needs a parse that fails on non-numeric text.
        /// </summary>
        public int Departamento { get; set; }
        public char Opcao { get; set; }
        public bool CalculaPisCofins { get; set; }
        public string TipoQtde { get; set; }
        public int QuantidadeMovto { get; set; }
        public decimal ValorMovto { get; set; }
        public int QuantidadeTerc { get; set; }
        public char? ImprimeNFAjuste { get; set; }
        public int ClienteRevenda { get; set; }
        public decimal BaseICMRetASubs { get; set; }
        /// <summary>
        /// The retained ICMS value is nullable while its base is not, so a missing base reads 0.
        /// </summary>
        public decimal? ValorICMRetASubs { get; set; }
        public MelveLin.DTO.Models.Geral.GerRevendaCompleto InfoRevenda { get; set; }
    }

    public class RetornaInformacoesModalSubstituicaoPecasResult
    {
        public ModalSubstituicaoPecasResult ResultModalSubstituicao { get; set; }
    }

    public class ModalSubstituicaoPecasResult
    {
        public string TransacaoSaida { get; set; } 
        public string TransacaoEntrada { get; set; } 
        public string Departamento { get; set; } 
        public bool GravaICMSTNFAjus { get; set; } 
        public bool Tributa { get; set; } 
        public int Demanda { get; set; } 
        public int UltimaEntrada { get; set; } 
        public int UltimaCompra { get; set; } 
        public int UltimaSaida { get; set; } 
        public int DataCadastro { get; set; } 
        public int PrimeiraEntrada { get; set; } 
        public int Classificacao { get; set; } 
        public int Locacao { get; set; } 
        public int Descricao { get; set; } 
        public int Grupo { get; set; } 
        public int Categoria { get; set; } 
        public int Valores { get; set; } 
        public int TipoSubstituicao { get; set; } 
        public bool CheckBoxParametrosVisivel { get; set; } 
        public double QtContabil { get; set; }

        /// <summary>
        /// The constructor's only effective work is setting the three strings to string.Empty, so a
        /// new instance never reports them as null; every other assignment repeats the default of 0
        /// or false.
        /// </summary>
        public ModalSubstituicaoPecasResult()
        {
            TransacaoSaida = string.Empty;
            TransacaoEntrada = string.Empty;
            Departamento = string.Empty;
            GravaICMSTNFAjus = false;
            Tributa = false;
            Demanda = 0;
            UltimaEntrada = 0;
            UltimaCompra = 0;
            UltimaSaida = 0;
            DataCadastro = 0;
            PrimeiraEntrada = 0;
            Classificacao = 0;
            Locacao = 0;
            Descricao = 0;
            Grupo = 0;
            Categoria = 0;
            Valores = 0;
            TipoSubstituicao = 0;
            CheckBoxParametrosVisivel = false;
            QtContabil = 0.0;
        }
    }

    /// <summary>
    /// All four keys are non-nullable ints, so a key left out of the payload reads 0 rather than
    /// failing.
    /// </summary>
    public class AtualizaRelacaoRequest
    {
        public int Empresa { get; set; }
        public int ItemEstoqueSubstituto { get; set; }
        public int EmpresaSubstituto { get; set; }
        public int ItemEstoqueSubstituido { get; set; }
    }
    /// <summary>
    /// Carries ItemEstoqueSubstituto together with the Original-suffixed keys; all three are plain
    /// ints that read 0 when omitted.
    /// </summary>
    public class AtualizaItemEstoqueSubstitutoRequest
    {
        public int EmpresaOriginal { get; set; }
        public int ItemEstoqueSubstituto { get; set; }
        public int ItemEstoqueSubstitutoOriginal { get; set; }
    }
}
