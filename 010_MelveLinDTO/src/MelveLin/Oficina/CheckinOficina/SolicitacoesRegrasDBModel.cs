/*
 * Flat rule row linking a checklist category and item, a not-OK option and the request it
 * triggers, with mileage and time tolerances and with media, video and Ppso lists each held as a
 * single string.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class SolicitacoesRegrasDBModel
{
    public int IdCategoria { get; set; }
    public int IdItemCheck { get; set; }
    public int IdOpcaoNok { get; set; }
    public string DescricaoNok { get; set; }
    public string IdSolicitacao { get; set; }
    public string DescricaoSolicitacao { get; set; }
    public string? ListaMidias { get; set; }
    public string? Operacao { get; set; }
    public int CondicaoKm { get; set; }
    public int ToleranciaKm { get; set; }
    public int ToleranciaTempo { get; set; }
    public string? ListaMidiaDescricao { get; set; }
    public string ListaCodigoPpso { get; set; }
    public string ListaVideos { get; set; }
    public int TipoClassificacao { get; set; }
    public char Ativo { get; set; }
}

/// <summary>
/// Titled package of media items, used by SolicitacaoRegraModel.PacoteMidias; Midias starts empty.
/// </summary>
public class PacoteMidiaModel
{
    public string TituloPacote { get; set; }
    public List<MidiaModel> Midias { get; set; } = new();
}
