/*
 * Holds reception totals per contact channel plus a per-seller breakdown. Nothing here computes
 * TotalGeral from the channel totals.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.CRM.Compartilhado;

public class QuadroRecepcaoResult
{
    public int TotalShowRoom { get; set; }
    public int TotalTelefone { get; set; }
    public int TotalEMail { get; set; }
    public int TotalLead { get; set; }
    public int TotalGeral { get; set; }
    public List<QuadroRecepcaoVendedorResult> Vendedores { get; set; }
}
