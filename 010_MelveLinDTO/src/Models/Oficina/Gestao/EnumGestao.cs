namespace MelveLin.DTO.Models.Oficina.Gestao;

public enum PrioridadeEncaminhamento
{
    UltimoUsuario = 0,
    VendedorCadastroCliente = 1
}

public enum OrigemEmpresaRevenda
{
    FichaDeSegmento = 0,
    UltimaRevRealizada = 1
}

public enum Funcao
{
    Operador = 0,
    Vendedor = 1,
    Ambos = 2
}

/// <summary>
/// Starts at 1, so KM is 2 and RETENCAO 3.
/// </summary>
public enum TipoSelecao
{
    CICLO = 1,
    KM,
    RETENCAO
}
