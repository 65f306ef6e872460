/*
 * Holds Motor1 to Motor4 and Acabamento for a kit as plain strings.
 */
namespace MelveLin.DTO.Results.Geral.Compartilhado.SelKit;

public class SelKitInfAdicionalResult
{
public string Motor1 { get; set; }
public string Motor2 { get; set; }
public string Motor3 { get; set; }
public string Motor4 { get; set; }
public string Acabamento { get; set; }
}
