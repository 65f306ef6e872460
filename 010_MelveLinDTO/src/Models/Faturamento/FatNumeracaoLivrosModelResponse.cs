/*
 * Wraps a FatNumeracaoLivrosModel with the BloqueiaAba488 flag, which defaults to false.
 */
namespace MelveLin.DTO.Models.Faturamento;

public class FatNumeracaoLivrosModelResponse
{
    public bool BloqueiaAba488 { get; set; }

    public FatNumeracaoLivrosModel FatNumeracaoLivrosModel{ get; set; }
 
}
