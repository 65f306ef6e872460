/*
 * Holds vehicle identification strings for a service order, plus two button flags and a tooltip
 * text, with no logic.
 */
namespace MelveLin.DTO.Models.Oficina;

public class MntOrdemServicoDadosVeiculo
{
    public string Placa { get; set; }
    public string Frota { get; set; }
    public string Modelo { get; set; }
    public string AnoFab { get; set; }
    public string AnoMod { get; set; }
    public string Descricao { get; set; }

    public bool BtnZENTEMEX { get; set; }
    public bool BtnICM { get; set; }
    public string HintBtnICM { get; set; }
}
