/*
 * Plain data holder for two settable boolean flags, with no logic of its own.
 */
using MelveLin.Utils.Enums;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class GeraArqVendasMichelinInicializaTelaModel
{
   public bool HabilitaBtnAgenda { get; set; }
   public bool BpvAgenda { get; set; }
}
