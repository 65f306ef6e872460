/*
 * Carries four string fields for an unavailable vehicle record, each bound to its column by
 * [Column].
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class EstoqueIndisponivelVendaModel
{
     [Column("VEICULO")] 
     public string Veiculo { get; set; }

     [Column("EMPRESA")] 
     public string Empresa { get; set; }

     [Column("MODELO")] 
     public string Modelo { get; set; }

     [Column("ID_INTEGRACAO_WEB")] 
     public string IdIntegracaoWeb { get; set; }
}
