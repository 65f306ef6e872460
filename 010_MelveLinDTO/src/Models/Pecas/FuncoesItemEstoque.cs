/*
 * Models for item-stock maintenance: user function flags, general setup, related-item lookups,
 * inconsistency checks and e-commerce toggling. ObtemFuncoesGeralItemEstoqueRequestModel asks for
 * the setup that returns as ObtemFuncoesGeralItemEstoqueResponseModel, which gathers user function
 * results, the ObtemCampos* parameter groups and several switches. Each BuscaManutencao* request
 * pairs an Empresa and ItemEstoque key with rows that extend PecItemEstoqueBaseModel.
 * VerificaInconsistenciasRequestModel sends items with their e-commerce flag and dimensions and
 * gets back one text of inconsistencies per item. DefineValorPadraoRequestModel reuses that
 * request and adds field defaults.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class FuncoesItemEstoqueRequestModel
{
    /// <summary>
    /// Identifies the user and whether the item is being inserted rather than edited.
    /// </summary>
    public int Usuario { get; set; }
    public bool BlnInsercao { get; set; }
}

public class VerificarMarcaUsoDrabetixRimRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("REVENDA")]
    public int Revenda { get; set; }
}

public class FuncoesItemEstoqueResponseModel
{
    /// <summary>
    /// There is one flag per numbered function, and each is false when not set.
    /// </summary>
    public bool Funcao47 { get; set; }
    public bool Funcao48 { get; set; }
    public bool Funcao326 { get; set; }
    public bool Funcao377 { get; set; }
    public bool Funcao518 { get; set; }
    public bool Funcao519 { get; set; }
    public bool Funcao683 { get; set; }
    public bool Funcao778 { get; set; }
    public bool Funcao874 { get; set; }
    public bool Funcao875 { get; set; }
}

public class SelRegistroNcmImpostosRequest
{
    /// <summary>
    /// The string is nullable, so the request may arrive without any selection.
    /// </summary>
    public string? Selecionados { get; set; }
}

public class BuscaManutencaoItemEstoqueResponseModel
{
    /// <summary>
    /// These are six independent string lists, and each is null until assigned, not empty.
    /// </summary>
    public List<string> LstIEConAnterior { get; set; }
    public List<string> LstIEConSubstituto { get; set; }
    public List<string> LstItemRevenda { get; set; }
    public List<string> LstItemAssociado { get; set; }
    public List<string> LstFornecedores { get; set; }
    public List<string> LstSubGrupo { get; set; }
}

public class BuscaManutencaoFornecedoresResponseModel : PecItemEstoqueBaseModel
{
    /// <summary>
    /// Required rejects a null or empty ItemXmlFornecedor, Nome or DesItemEstoque; the int
    /// Fornecedor cannot be null at all.
    /// </summary>
    [Required, Column("FORNECEDOR")]
    public int Fornecedor { get; set; }

    [Required, Column("ITEM_XML_FORNECEDOR")]
    public string ItemXmlFornecedor { get; set; }

    [Required, Column("NOME")]
    public string Nome { get; set; }

    [Required, Column("DES_ITEM_ESTOQUE")]
    public string DesItemEstoque { get; set; }
}

public class BuscaManutencaoFornecedoresRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }
}

public class BuscaManutencaoItemAssociadoResponseModel : PecItemEstoqueBaseModel
{
    [Required, Column("ITEM_PUBLICO")]
    public int ItemPublico { get; set; }

    [Required, Column("ITEM_ESTOQUE_ASSOCIADO")]
    public int ItemEstoqueAssociado { get; set; }

    [Required, Column("ITEM_EDICAO")]
    public string ItemEdicao { get; set; }

	[Required, Column("ITEM_ESTOQUE_PUB")]
	public string ItemEstoquePub { get; set; }

    [Required, Column("DES_ITEM_ESTOQUE")]
    public string DesItemEstoque { get; set; }

    /// <summary>
    /// PrecoPublicoAtual is a double, so prices are held in binary floating point.
    /// </summary>
    [Required, Column("PRECO_PUBLICO_ATUAL")]
    public double PrecoPublicoAtual { get; set; }
}

public class BuscaManutencaoItemAssociadoRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }
}

public class BuscaManutencaoItemEstoqueRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("REVENDA")]
    public int Revenda { get; set; }

    [Required, Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    /// <summary>
    /// Tipo maps to TIPO_COD as a single character and is '\0' when unset.
    /// </summary>
    [Required, Column("TIPO_COD")]
    public char Tipo { get; set; }
}

public class ObtemFuncoesGeralItemEstoqueResponseModel
{
    public List<RespostaFuncao> FuncoesUsuario { get; set; }
    public ObtemCamposMarcasItemEstoqueModel CamposMarcas { get; set; }
    public ObtemCamposPecParamentroItemEstoqueModel CamposPecParamentro { get; set; }
    public ObtemCamposUtilizaIndustrializacaoItemEstoqueModel CamposOfiParamentro { get; set; }
    public ObtemCamposGerRevendaItemEstoqueModel CamposGerRevenda { get; set; }
    public ObtemCamposForParametroItemEstoqueModel ForParametro { get; set; }
    /// <summary>
    /// These bool switches are false by default, so each feature stays off unless the producer sets
    /// it.
    /// </summary>
    public bool LiberadoDistribuidor { get; set; }
    public bool UtilizaRimDrabetix { get; set; }
    public bool MostrarParametrosAutoShop { get; set; }
    public bool MostrarTabMarkup { get; set; }
    public bool HabilitaTstVW { get; set; }
    public  bool ValidaUtilizacaoSimova{get;set;}
}

public class ObtemFuncoesGeralItemEstoqueRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("REVENDA")]
    public int Revenda { get; set; }

    [Required, Column("USUARIO")]
    public int Usuario { get; set; }

    [Required, Column("INSERCAO")]
    public bool BlnInsercao { get; set; }
}
public class InconsistenciasModel
{
    [Required, Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    /// <summary>
    /// IntegraEcommerce is a char and is '\0' when unset; the dimensions and weight below are
    /// long?, so null marks a missing value.
    /// </summary>
    [Column("INTEGRA_ECOMMERCE")]
    public char IntegraEcommerce { get; set; }

    [Column("LARGURA_ITEM")]
    public long? LarguraItem { get; set; }
    
     [Column("ALTURA_ITEM")]
     public long? AlturaItem { get; set; }
    
     [Column("COMPRIMENTO_ITEM")]
     public long? ComprimentoItem { get; set; }
    
     [Column("PESO_ITEM")]
     public long? PesoItem { get; set; }
    
}
public class VerificaInconsistenciasResponseModel
{
    /// <summary>
    /// Holds one entry per item, with its findings joined in a single string.
    /// </summary>
    public List<VerificaInconsistenciasModel> ListaInconsistencias { get; set; }
}

public class VerificaInconsistenciasRequestModel
{
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    public List<InconsistenciasModel> ListaItemEstoque { get; set; }
    public bool PerguntaVerificaInconsistencias { get; set; }
}

public class DefineValorPadraoRequestModel : VerificaInconsistenciasRequestModel
{
    /// <summary>
    /// Inherits Empresa, the item list and the question flag, and adds Campo/ValorPadrao pairs.
    /// ValorPadrao is a string whatever the field's type, so the receiver must convert it.
    /// </summary>
    public List<DefineValorPadraoModel> ListaCampoPadrao { get; set; }
}

public class DefineValorPadraoModel
{
    public string Campo { get; set; }
    public string ValorPadrao { get; set; }
}

public class InconsistenciasItemEstoqueRequest
{
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }
}

public class VerificaInconsistenciasModel
{
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    public string Inconsistencias { get; set; }
}





public class HabilitarDesabilitarEcommerceRequestModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("REVENDA")]
    public int Revenda { get; set; }

    /// <summary>
    /// ListaItemEstoque holds bare item ids. The bools below are false by default, so the two
    /// Pergunta flags and HabilitarDesabilitaEcommerce stay off unless set.
    /// </summary>
    [Required, Column("LISTAITEMESTOQUE")]
    public List<int> ListaItemEstoque { get; set; }

    public bool PerguntaVerificaInconsistencias { get; set; }

    public bool PerguntaQtdItensEstoque { get; set; }

    public bool HabilitarDesabilitaEcommerce { get; set; }

}
