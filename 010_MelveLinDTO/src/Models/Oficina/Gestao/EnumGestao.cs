namespace MelveLin.DTO.Models.Oficina.Gestao;

public enum PrioridadeEncaminhamento
{
    UltimoUsuario = 0,
    VendedorCadastroCliente = 1,
    /// <summary>
    /// The names GestaoDistribuicaoContatosModulo reads: the client's registered salesperson (FAT_CLIENTE_VENDEDOR)
    /// or the user the client's latest contact was first sent to.
    /// </summary>
    ULTIMO_VENDEDOR_QUE_ATENDEU = VendedorCadastroCliente,
    ULTIMO_USUARIO_ENCAMINHOU_CONTATO = UltimoUsuario
}

public enum OrigemEmpresaRevenda
{
    FichaDeSegmento = 0,
    UltimaRevRealizada = 1,
    /// <summary>
    /// The name GestaoDistribuicaoContatosModulo reads: company and dealership taken from the vehicle record.
    /// </summary>
    SetarEmpresaFichaPDI = FichaDeSegmento
}

public enum Funcao
{
    Operador = 0,
    Vendedor = 1,
    Ambos = 2,
    /// <summary>
    /// The names GestaoDistribuicaoContatosModulo reads: FAT_VENDEDOR.FUNCAO 'O' (workshop) and 'V' (sales).
    /// </summary>
    OFICINA = Operador,
    VENDAS = Vendedor
}

/// <summary>
/// Starts at 1, so KM is 2 and RETENCAO 3.
/// </summary>
public enum TipoSelecao
{
    CICLO = 1,
    KM,
    RETENCAO,
    /// <summary>
    /// The names GestaoDistribuicaoContatosModulo reads for the three selections.
    /// </summary>
    ContatosPorCicloDeVidaSelecionado = CICLO,
    ContatosPorKmSelecionado = KM,
    ContatosPorVeiculoSelecionados = RETENCAO
}
