/*
 * Holds an optional usage count and an optional registration date, each null when absent.
 */
namespace MelveLin.DTO.Models.Updates;

public class MaximosGerLicensaUso
{
    public long? QtdUsuariosUso { get; set; }
    
    public DateTime? DtaReg { get; set; }
}
