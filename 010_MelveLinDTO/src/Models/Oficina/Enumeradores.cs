using System.ComponentModel;

namespace MelveLin.DTO.Models.Oficina;

/// <summary>
/// Values skip 2 to 6 and 8; the stored status codes must match these exact numbers.
/// </summary>
public enum EnumSituacaoOs
{
    //Ordem de Serviço aberta
    Aberta = 0,

    //Em andamento
    EmAndamento = 1,

    //Cancelada
    Cancelada = 7,

    //Faturada
    Faturada = 9
}

/// <summary>
/// Same codes as EnumSituacaoOs plus 8 for partial billing; convert between them by number.
/// </summary>
public enum OfiOrdemServicoEnumSituacaoOS
{
    //Ordem de Serviço aberta
    Aberto = 0,

    //Em andamento
    Andamento = 1,

    //Cancelada
    Cancelada = 7,

    //Ordem de serviço faturada parcialmente
    FaturadaParcial = 8,

    //Faturada
    Faturada = 9,

    // codes made out: no file shows them; set to the database's values
    // (an order closed is written as 9, one closed with a Scania PMS request still pending as 8)
    Encerrada = 9,
    Finalizada = 8
}

/// <summary>
/// Starts at 1, so Misto is 2 and Rodoviario 3; zero is not a valid group.
/// </summary>
public enum EnumGrupoManutencao
{
    Severo = 1,
    Misto,
    Rodoviario,
    // The group OfiFichaSeguimentoModulo.ClassificarVeiculo sets when no severe-use condition is checked.
    Normal
}

public enum EnumOperacao
{
    Alocar = 0,
    Devolver = 1
}

public enum TipoAlerta
{
    AjusteFeito = 0,
    NaoConformidade = 1,
    Andamento = 2,
    Conclusao = 3,
}

/// <summary>
/// Numbers run from 1 to 7 by implicit increment; inserting a member shifts all later screens.
/// </summary>
public enum SelecionaServicoTelaEnum
{
    AtendimentoOfiFrame = 1,
    MntKit,
    MntDiagnostico,
    MntOrdemServico,
    MntParametrosOficina,
    MntCdtMecanico,
    LancamentoCdt,
    // codes made out: no file shows them; set to the database's values
    OfiSolicitacao,
    OfiSolicitacaoAux,
    homologacaoDAV,
    ExclusaoServicoPecaDAV,
    OrcamentoDAV
}

public enum TipoChecklist
{
    Revisao = 0,
    Cortesia = 1,
    Checklist = 2
}

/// <summary>
/// Starts at 1, so Reclamacao is 2 and DesejoCliente 3.
/// </summary>
public enum TipoXendryRennotiaEnum
{
    [Description("Manutenção")]
    Manutencao = 1,

    [Description("Reclamação")]
    Reclamacao,

    [Description("Desejo do Cliente")]
    DesejoCliente
}
