namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Pairs a repair sequence number with an optional long photo id.
/// </summary>
public class MobileAvaliacaoSemiNovosReparoAtualizacaoResponse
{
    public int Sequencia { get; set; }
    public long? IdFoto { get; set; }
}
