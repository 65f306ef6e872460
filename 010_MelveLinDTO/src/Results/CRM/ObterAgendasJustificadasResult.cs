/*
 * Top level of a three-level tree: user, then blocked-appointment groups in Datas, then each
 * group's Agendas.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.CRM;

public class ObterAgendasJustificadasResult
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
    public string NomeUsuario { get; set; }
    
    public List<AgendasBloqueadasUsuarioResult> Datas { get; set; }
}
