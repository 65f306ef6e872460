/*
 * Holds one seller row of the reception board, with per-channel counts and the records behind
 * them. QtdTotal is set by the filler, not summed here.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.CRM.Compartilhado;

public class QuadroRecepcaoVendedorResult
{
    public int Vendedor { get; set; }
    public string VendedorNome { get; set; }
    public string Disponibilidade { get; set; }
    public int MesaAtendimento { get; set; }
    public int QtdShowRoom { get; set; }
    public int QtdTelefone { get; set; }
    public int QtdEMail { get; set; }
    public int QtdLead { get; set; }
    public int QtdTotal { get; set; }
    public List<QuadroRecepcaoVendedorFichaResult> Fichas { get; set; }
}
