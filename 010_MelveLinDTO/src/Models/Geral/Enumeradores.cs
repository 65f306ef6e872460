/*
 * Small enums used as switches, most with two options. Where no values are given, members count up
 * from 0, so the first one is the default. GerAlertaId carries explicit codes 1 to 11, each with a
 * Description label.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Geral;

#region Enums

public enum EnumBaixaPedido
{
    pedido,
    pedidoMontadora
}

public enum EnumImportaMva
{
    arquivoXml,
    referenciaCFOP
}

public enum EnumBuscaNcm
{
    arquivoXmlBusca,
    cadastroDoItemBusca
}

public enum EnumImportacst
{
    cstArquivoXml,
    CodigoTributacao
}

public enum EnumTagItemXml
{
    cProd,
    xProd
}

/// <summary>
/// Backed by short with explicit 0 and 1, so No is the default value of a DialogResponse.
/// </summary>
public enum DialogResponse : short
{
    No = 0,
    Yes = 1
}

/// <summary>
/// OkCancel is 0 and so is the default.
/// </summary>
public enum DialogButton : short
{
    OkCancel = 0,
    YesNo = 1,
    Ok = 2
}

public enum EnumRetirar
{
    PrefixoRetirar,
    SufixoRetirar
}

public enum EnumTipo
{
    PrefixoTipo,
    SufixoTipo
}

/// <summary>
/// Codes start at 1, so default(GerAlertaId), which is 0, has no name. Labels come from the
/// Description attributes.
/// </summary>
public enum GerAlertaId
{
    [Description("Aprovação")]
    Aprovacao = 1,
    [Description("Transferência")]
    Transferencia = 2,
    [Description("E-commerce")]
    ECommerce = 3,
    [Description("Novo Produto")]
    NovoProduto = 4,
    [Description("Novo Serviço")]
    NovoServico = 5,
    [Description("Inclusão PV")]
    InclusaoPv = 6,
    [Description("Exclusão PV")]
    ExclusaoPv = 7,
    [Description("Mensagem")]
    Mensagem = 8,
    [Description("Estoquista")]
    Estoquista = 9,
    // codes made out: no file shows them; set to the database's values
    [Description("Peça abaixo do mínimo")]
    PecMinimo = 10,
    // codes made out: no file shows them; set to the database's values
    [Description("Transferência Simplificada Balcão")]
    TransferenciaItemSimplificadaBalcao = 11
}

/// <summary>
/// The members have no explicit values and number 0 to 15 in order. Inserting one in the middle
/// renumbers every member after it.
/// </summary>
public enum GerCardsUsuarios
{
    Autoshop,
    ModuloVeiculos,
    ModuloOficina,
    ModuloPecas,
    ModuloFabrica,
    ModuloRelatorios,
    AcessosSistemas,
    AprovacaoPropostas,
    AvaliacaoSeminovos,
    ConsultaEstoque,
    ConsultaGerencial,
    ManutencaoUsuario,
    RelatorioPlanoContas,
    Uber,
    VisualizacaoOs,
    ConsultaCustoVeiculo
}

#endregion
