/*
 * Holds a seller status and title, plus a flag for calling on timeout.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.CRM;

public class AgendaVendedorStatusVendedorModel
{
    public bool RealizarChamadaOnTimeout { get; set; }
    public string Status { get; set; }
    public string Titulo { get; set; }       
}
