namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades;

/// <summary>
/// Declarção das constantes que serão utilizadas no módulo de Funcionalidades da Versão.
/// </summary>
public static class UConstantes
{
    /// <summary>
    /// Função para obter os acessórios
    /// </summary>
    public const int C_OBTEM_ACESSORIOS = 3;

    /// <summary>
    /// Função para obter as cores
    /// </summary>
    public const int C_OBTEM_CORES = 2;

    /// <summary>
    /// Função para obter as marcas
    /// </summary>
    public const int C_OBTEM_MARCAS = 5;

    /// <summary>
    /// Endereço do Web Service
    /// </summary>
    public const string C_ENDERECO_PROXY = "http://203.0.113.10/LinxiCarros/soap/ILinxiCarros";

    /// <summary>
    /// Variável que define o local do arquivo INI
    /// </summary>
    public const string C_ARQUIVO_INI_DLL = ".\\LinxiCarros.ini";

    /// <summary>
    /// Constante chamar onoke, QUE VOLTA COM INFORMAÇÕES DE PROXIMO REALPRO
    /// </summary>
    public const int C_N297 = 297;
}
