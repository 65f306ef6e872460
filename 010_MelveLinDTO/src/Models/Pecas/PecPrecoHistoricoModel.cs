/*
 * Records one item's public price on a date for a company, with no validation or column
 * attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Transactions;

namespace MelveLin.DTO.Models.Pecas;
public class PecPrecoHistoricoModel
{
    public int Empresa { get; set; }
    public int CodigoItem { get; set; }
    public DateTime DataPreco { get; set; }
    public double PrecoPublico { get; set; }
}
