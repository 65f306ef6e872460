/*
 * Rule tree returned for a check-in: the response holds categories, each category holds checklist
 * items, and each item lists the requests tied to it, with media packages, videos and Ppso package
 * codes. Collections start empty, so the tree can be walked without null checks; PacoteMidias has
 * no initializer and can be null.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Oficina.CheckinOficina;

public class CarregarRegrasCheckinResponseModel
{
    public RespostaDelphiModel Resposta { get; set; } = new();
    public List<CategoriaRegraModel> ItensRegraCheckin { get; set; } = new();
}

public class CategoriaRegraModel
{
    public int Categoria { get; set; }
    public List<ItemRegraModel> Itens { get; set; } = new();
}

public class ItemRegraModel
{
    public int CodigoItemChecklist { get; set; }
    public bool ItemDesgaste { get; set; }
    public List<SolicitacaoRegraModel> SolicitacoesAssociadas { get; set; } = new();
}

public class SolicitacaoRegraModel
{
    public int CodigoProblema { get; set; }
    public string DescricaoProblema { get; set; }
    public string CodigoSolicitacaoAutomatica { get; set; }
    public string DescricaoSolicitacaoAutomatica { get; set; }
    public int TipoClassificacao { get; set; }
    public PacoteMidiaModel PacoteMidias { get; set; }
    public List<VideoMidiaModel> VideosMidia { get; set; } = new();
    public List<string> PacotesPpso { get; set; } = new();
}
