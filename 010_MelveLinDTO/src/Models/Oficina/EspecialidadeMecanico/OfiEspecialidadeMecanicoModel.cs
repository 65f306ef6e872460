/*
 * Holds five integer codes pairing a Mecanico with an Especialidade and a Nota; the derived class
 * adds only the DesEspecialidade text.
 */
namespace MelveLin.DTO.Models.Oficina.EspecialidadeMecanico;
public class OfiEspecialidadeMecanicoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Mecanico { get; set; }
    public int Especialidade { get; set; }
    public int Nota { get; set; }
}

public class EspecialidadeMecanicoModel : OfiEspecialidadeMecanicoModel
{
    public string DesEspecialidade { get; set; }
}
