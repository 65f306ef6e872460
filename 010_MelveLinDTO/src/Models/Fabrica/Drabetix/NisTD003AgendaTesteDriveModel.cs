/*
 * Shapes a nested JSON payload handled through Newtonsoft.Json, plus plain scheduling types.
 * JsonProperty maps each member to a lower-camel name. The payload nests bir and
 * vehicleAvailability, where each vehicle holds vin and a schedule of dates, and each date holds
 * slots with a start.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix;

public class NisTD003AgendaTesteDriveModel
{
    [JsonProperty("bir")]
    public string Bir { get; set; } = null!;

    /// <summary>
    /// None of the lists has an initializer, so a payload missing this array leaves it null. The
    /// same holds for schedule and slots.
    /// </summary>
    [JsonProperty("vehicleAvailability")]
    public List<VehicleAvailabilityModel> VehicleAvailability { get; set; }
}

public class ScheduleModel
{
    /// <summary>
    /// Dates and slot starts stay strings, and no parsing into DateTime happens here.
    /// </summary>
    [JsonProperty("date")]
    public string Date { get; set; } = null!;

    [JsonProperty("slots")]
    public List<SlotModel> Slots { get; set; }
}

public class SlotModel
{
    [JsonProperty("start")]
    public string Start { get; set; } = null!;
}

public class VehicleAvailabilityModel
{
    [JsonProperty("vin")]
    public string Vin { get; set; } = null!;

    [JsonProperty("schedule")]
    public List<ScheduleModel> Schedule { get; set; }
}

public class VeiculosDeTesteDriveModel
{
    public string Chassi { get; set; }
}

public class HorariosAgendadosModel
{
    public string Situacao { get; set; } = null!;
    public DateTime DataHoraAgendado { get; set; }
}

/// <summary>
/// A day frame with a start, an end and three break windows, each window given as a DateTime pair.
/// </summary>
public class HorariosDisponiveisModel
{
    public DateTime TempoPadrao { get; set; }
    public int TempoAtendimento { get; set; }
    public DateTime HoraInicio { get; set; }
    public DateTime IntervaloInicio { get; set; }
    public DateTime IntervaloFim { get; set; }
    public DateTime Intervalo2Inicio { get; set; }
    public DateTime Intervalo2Fim { get; set; }
    public DateTime Intervalo3Inicio { get; set; }
    public DateTime Intervalo3Fim { get; set; }
    public DateTime HoraFim { get; set; }
}

public class HorarioPadraoModel
{
    public int HorarioTesteDrive { get; set; }
    public int HorarioTesteDriveSabado { get; set; }
}
