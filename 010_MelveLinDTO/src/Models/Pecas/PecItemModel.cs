/*
 * Defines the transfer models for a stock item: tax, maintenance, factory prices, extra
 * information, brand-specific data and associated suppliers. Several of them build on a base
 * through inheritance. PecItemModelView<T> wraps any model and keeps a name-to-flag map of its
 * public properties, which callers switch on or prune by name. The Sel* classes share a
 * Selecionados string, and each subclass adds filter fields such as Empresa, Marca or Grupo.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Base tax fields, where AliquotaIpi is the only Required, non-nullable value.
    /// </summary>
    public class PecPecaImpostoModel
    {
        public int? Cest { get; set; }
        public decimal? BasePis { get; set; }
        public decimal? AliqPisImp { get; set; }
        public decimal? BaseCofins { get; set; }
        public decimal? AliqCofinsImp { get; set; }
        [Required]
        public decimal AliquotaIpi { get; set; }
        public int? CodigoExtarifario { get; set; }
        public decimal? ImpostoImportacao { get; set; }
        public decimal? AliqMajoracaoCofins { get; set; }
    }

    /// <summary>
    /// Adds origin, Ncm and IPI-sale fields on top of every PecPecaImpostoModel field.
    /// </summary>
    public class PecItemImpostoModel : PecPecaImpostoModel
    {
        public char? OrigemPeca { get; set; }
        public long? Ncm { get; set; }
        public int? SegmentoNcm { get; set; }
        public char? IpiVenda { get; set; }
    }

    /// <summary>
    /// Each property is Required and mapped to a named column, and PecItemManutencaoModel inherits
    /// all of them.
    /// </summary>
    public class PecPecaModel
    {
        [Column("MARCA")]
        [Required]
        public string Marca { get; set; }
        [Column("GRUPO")]
        [Required]
        public int Grupo { get; set; }
        [Column("DES_ITEM_ESTOQUE")]
        [Required]
        public string Descricao { get; set; }
        [Column("GRUPO_DESCONTO")]
        [Required]
        public string GrupoDesconto { get; set; }
        [Column("UNIDADE_MEDIDA")]
        [Required]
        public string UnidadeMedida { get; set; }
        [Column("CATEGORIA")]
        [Required]
        public int Categoria { get; set; }
        [Column("CODIGO_TRIBUTACAO_E")]
        [Required]
        public int CodigoTributacaoEntrada { get; set; }
        [Column("CODIGO_TRIBUTACAO_S")]
        [Required]
        public int CodigoTributacaoSaida { get; set; }
    }

    /// <summary>
    /// Its added fields are all nullable, so only the inherited base fields are mandatory.
    /// </summary>
    public class PecItemManutencaoModel : PecPecaModel
    {
        public string SubGrupo { get; set; }
        public decimal? IndicePreco { get; set; }
        public string Utilizacao { get; set; }
        public char? AcrescimoDesconto { get; set; }
        public decimal? PesoEmbalagem { get; set; }
        public decimal? MassaEspecifica { get; set; }
        public DateTime? DataPrecoAtual { get; set; }
        public DateTime? DataPrecoAnterior { get; set; }
        public char? Situacao { get; set; }
        public char? BaseTroca { get; set; }
        public char? ItemFabrica { get; set; }
    }

    /// <summary>
    /// PublicoAtual and Garantia are non-nullable and default to 0, while the other prices and the
    /// markup date may be null.
    /// </summary>
    public class PecItemPrecosFabricaModel
    {
        public decimal PublicoAtual { get; set; }
        public decimal? PublicoAnterior { get; set; }
        public decimal Garantia { get; set; }
        public decimal? Alternativo { get; set; }
        public decimal? Avista { get; set; }
        public decimal? PrecoMarkup { get; set; }
        public DateTime? DataPrecoMarkup { get; set; }
    }

    public class PecItemInformacoesAdicionaisModel
    {
        public char? ItemSazonal { get; set; }
        public char? CanceladoFabrica { get; set; }
        public char? PreSelecionadoInventario { get; set; }
        /// <summary>
        /// CodigoInvertido is the only required field here, and MaxLength caps it at 40 characters,
        /// so a 41-character value fails validation.
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string CodigoInvertido { get; set; }
        public decimal? LoteCompra { get; set; }
        [MaxLength(24)]
        public string CodigoEdicao { get; set; }
        [MaxLength(7)]
        public string CodigoLoteEconomico { get; set; }
        [MaxLength(20)]
        public string CodigoReferenciaFabrica { get; set; }
        [MaxLength(15)]
        public string CodigoEanGtin { get; set; }
        [MaxLength(15)]
        public string CodigoEanTributacaoGtin { get; set; }
        public char? TipoIndustrializacao { get; set; }
        [MaxLength(5)]
        public string CodigoFornecedorItemDsh { get; set; }
        [MaxLength(2)]
        public string UnidadeMedidaConversao { get; set; }
        public char? CalculaPisCofinsStMonofase { get; set; }
    };

    public class PecFornecedorModel
    {
        public int Codigo { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>
    /// Brand-specific fields. The GMB, RENNOTIA and Ford models are independent of one another and share
    /// no base class.
    /// </summary>
    public class PecItemGmbModel
    {
        public char? Status { get; set; }
        public decimal? GarantiaBalcao { get; set; }
        public decimal? BaseGarantia { get; set; }
        [MaxLength(3)]
        public string ClasseFabrica { get; set; }
    }

    public class PecItemRennotiaModel
    {
        public char? Codificacao { get; set; }
        [MaxLength(3)]
        public string CodigoReferencia { get; set; }
        [MaxLength(6)]
        public string CodigoMkt { get; set; }
        public char? PecaSprinter { get; set; }

    }

    public class PecItemFordModel
    {
        [MaxLength(5)]
        public string FornecedorItemDsh { get; set; }
        [MaxLength(2)]
        public string DepositoPreferencialAtendimento { get; set; }
    }

    /// <summary>
    /// CodigoFornecedor (20 characters max) and Descricao (90 max) are required, while ItemEstoque
    /// and Preco default to 0.
    /// </summary>
    public class PecAssociadoModel
    {
        public int ItemEstoque { get; set; }
        [Required]
        [MaxLength(20)]
        public string CodigoFornecedor { get; set; }
        [Required]
        [MaxLength(90)]
        public string Descricao { get; set; }
        public decimal Preco { get; set; }
    }

    /// <summary>
    /// Wraps a model with a map from each of its public property names to a flag, with every flag
    /// starting false.
    /// </summary>
    public class PecItemModelView<T>
    {
        /// <summary>
        /// The map starts empty, so when the model is default the methods below find no keys and
        /// change nothing.
        /// </summary>
        public Dictionary<string, bool> Campos { get; set; } = new();
        public T Model { get; }
        public PecItemModelView(T model)
        {
            Model = model;
            // For reference types default means null, but for a value type such as int the value 0
            // also counts as default and leaves the map empty. GetType uses the runtime type, so a
            // derived instance contributes its extra properties. Wrapping a PecItemFordModel, for
            // example, yields FornecedorItemDsh=false and DepositoPreferencialAtendimento=false.
            if (!Equals(Model, default(T)))
                Campos = Model.GetType().GetProperties().ToDictionary(k => k.Name, value => false);
        }
        /// <summary>
        /// Only names already present as keys are touched, matched case-sensitively, and duplicates
        /// collapse. For example, HabilitaCampos("FornecedorItemDsh", "Outro") sets just
        /// FornecedorItemDsh to true and ignores "Outro".
        /// </summary>
        public void HabilitaCampos(params string[] fHabilita)
            => Campos.Keys.Intersect(fHabilita).ToList().ForEach(c => Campos[c] = true);
        /// <summary>
        /// Matching keys are collected into a list before removal begins. Once removed, a name is
        /// no longer a key, so later HabilitaCampos calls ignore it.
        /// </summary>
        public void RemoveCampos(params string[] fRemove)
            => Campos.Keys.Intersect(fRemove).ToList().ForEach(c => Campos.Remove(c));
    }

    /// <summary>
    /// Base of the Sel* filter models, each of which inherits this Selecionados string.
    /// </summary>
    public class SelPecUnidadeMedidaModel
    {
        public string Selecionados { get; set; }
    }
    public class SelPecCodigoTributacaoModel : SelPecUnidadeMedidaModel
    {
        public int Usuario { get; set; }
        public int Empresa { get; set; }
    }
    public class SelPecCategoriaModel : SelPecUnidadeMedidaModel
    {
        public int Empresa { get; set; }
    }
    public class SelPecUnidadeMedidaConversaoModel : SelPecUnidadeMedidaModel
    {

    }
    /// <summary>
    /// Adds nothing to SelPecCategoriaModel, and SelClasseFabrica below has the same shape.
    /// </summary>
    public class SelPecGrupoDescontoModel : SelPecCategoriaModel
    {

    }
    public class SelClasseFabrica : SelPecCategoriaModel { };
    public class SelPecGruposModel : SelPecUnidadeMedidaModel
    {
        public bool AbaManutencao { get; set; }
        public string Marca { get; set; }

    }
    public class SelRegistroPecGrupoModel : MelveLin.Utils.CNPComponentes.BuscaSelRegistro
    {
        public  int Empresa { get; set; } 
        public string Marca { get; set; } 
        public bool MultiplaEscolha { get; set; } 
    }
    /// <summary>
    /// Inherits AbaManutencao, Marca and Selecionados, and adds Empresa.
    /// </summary>
    public class SelPecSubGruposModel : SelPecGruposModel
    {
        public int Empresa { get; set; }
    };
    /// <summary>
    /// A sibling of SelPecSubGruposModel that adds Grupo instead of Empresa.
    /// </summary>
    public class SelPecSubGruposMarcaModel : SelPecGruposModel
    {
        public int Grupo { get; set; }
    };
    /// <summary>
    /// Groups the public, markup and warranty prices with IPI data, where IpiVenda and PrecoMarkup
    /// may be null.
    /// </summary>
    public class DadosPoliticaPrecoModel
    {
        public decimal PrecoPublicoAtual { get; set; }
        public char? IpiVenda { get; set; }
        public decimal? PrecoMarkup { get; set; }
        public decimal AliquotaIpi { get; set; }
        public decimal PrecoGarantia { get; set; }
    }
}
