/*
 * Carries the filter for a sales-file request: company, dealer and user numbers, a date range,
 * text filters, and option switches. Only ArqLayoutD1Mychelin has a validation rule.
 */
using MelveLin.Utils.Enums;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class GeraArqVendasMichelinRequestModel
{
   public int Empresa { get; set; }
   public int Revenda { get; set; }
   public int Usuario { get; set; }
   public DateTime DataInicio { get; set; }
   public DateTime DataFim { get; set; }
   public string DnRevenda { get; set; }
   public string Departamento { get; set; }
   public string Grupo { get; set; }
   public string Transacao { get; set; }

   /// <summary>
   /// The attribute needs the whole text to match, so only 'S' or 'N' passes. The default char '\0'
   /// fails.
   /// </summary>
   [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
   public char ArqLayoutD1Mychelin { get; set; }
   public char EnviarSerie { get; set; }
   public bool BpvAgenda { get; set; }
}
