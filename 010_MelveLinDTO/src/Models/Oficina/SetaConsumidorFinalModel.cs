/*
 * Keys plus one flag: if omitted, ConsumidorFinal defaults to false and TipoServicoOs to '\0'.
 */
namespace MelveLin.DTO.Models.Oficina;

public class SetaConsumidorFinalModel 
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public long Contato { get; set; }
	public char TipoServicoOs { get; set; }
	public bool ConsumidorFinal { get; set; }
}
