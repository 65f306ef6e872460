/*
 * Pairs an allowed order category with its service type, both as strings.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class CategoriasOSPermitidaModel
{
	public string CategoriaOsPermitida { get; set; }
	public string TipoServicoOs { get; set; }
}
