/*
 * One payment line of the report: order, condition text and amount.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;

public interface IFormaPagamento
{
    int Ordem { get; set; }

    string Condicao { get; set; }

    double Valor { get; set; }
}
