/*
 * Groups the field settings for the attendance screen and the requisition screen, and either group
 * may be null.
 */
namespace MelveLin.DTO.Models.Oficina;

public class ConfiguraCamposTela
{
	public ConfiguraCamposTelaAtendimento? ConfiguraTelaAtendimento { get; set; }

	public ConfiguraCamposTelaRequisicao? ConfiguraTelaRequisicao { get; set; }

}
