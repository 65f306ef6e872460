/*
 * Holds the schedule filters as collections: string arrays for brand and model, integer lists for
 * the others. Each stays null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM;

public class ValidaFiltroAgendaPeriodoTrocaModel
{
    public string[] Marca { get; set; }
    public List<int> FamiliaGrupo { get; set; }
    public List<int> Regiao { get; set; }
    public List<int> Familia { get; set; }
    public string[] Modelo { get; set; }
    public List<int> RegiaoVenda { get; set; }
    public List<int> PeriodoTroca { get; set; }
    public List<int> Vendedor { get; set; }
}
