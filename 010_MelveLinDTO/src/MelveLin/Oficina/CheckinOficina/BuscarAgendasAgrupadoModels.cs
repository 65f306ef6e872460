using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Peca;

namespace MelveLin.Oficina.CheckinOficina;

/// <summary>
/// The workshop agenda over a range of dates: DataAgenda is the first day and DataAgendaFim the
/// last, both included.
/// </summary>
public class BuscarAgendasRequestAgrupado : BuscarAgendasRequest
{
    public DateTime DataAgendaFim { get; set; }
}

/// <summary>
/// The agenda of a range of dates grouped by advisor, each advisor's appointments by date.
/// </summary>
public class BuscarAgendasResponseAgrupado
{
    public ParametrosAgendaModel ParametrosAgenda { get; set; }
    public string Resposta { get; set; }
    public List<AgendamentosPorConsultor> AgendamentosPorConsultor { get; set; } = new List<AgendamentosPorConsultor>();
}

/// <summary>
/// One date's agenda, as CarregarAgendasApollo answers it for that date.
/// </summary>
public class BuscarAgendasResponseComData
{
    public DateTime DataAgenda { get; set; }
    public BuscarAgendasResponse AgendasResponse { get; set; }
}

public class AgendamentosPorConsultor
{
    public DadosConsultor DadosConsultor { get; set; }
    public List<AgendamentosPorData> AgendamentosPorData { get; set; } = new List<AgendamentosPorData>();
}

public class DadosConsultor
{
    public int CodigoConsultor { get; set; }
    public string NomeConsultor { get; set; }
    public int CodigoUsuario { get; set; }
    public string StatusConsultor { get; set; }
    public string Foto { get; set; }
    public int EmpresaVendedor { get; set; }
    public int RevendaVendedor { get; set; }
}

public class AgendamentosPorData
{
    public DateTime DataAgendamento { get; set; }
    public List<AgendamentosModel> Agendamentos { get; set; } = new List<AgendamentosModel>();
}
