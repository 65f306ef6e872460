/*
 * Holds a precision and scale pair, both integers.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class VerificaCampoAtualizadoModel
{
	public int Precisao { get; set; }
	public int Escala { get; set; }
}
