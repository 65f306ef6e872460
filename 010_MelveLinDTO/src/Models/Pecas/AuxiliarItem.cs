/*
 * Identifies a stock item by Empresa, Revenda and an optional Ordem, with its quantity and a
 * nullable checked quantity, both as doubles.
 */
namespace MelveLin.DTO.Models.Pecas;

public class AuxiliarItem
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public Nullable<int> Ordem { get; set; }
    public int ItemEstoque { get; set; }
    public double Quantidade { get; set; }
    public Nullable<double> QuantidadeConferida { get; set; }
}
