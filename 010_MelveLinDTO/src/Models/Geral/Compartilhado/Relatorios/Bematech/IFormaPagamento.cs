/*
 * One payment line: its order, condition text and amount as a double.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech;

public interface IFormaPagamento
{
    int Ordem { get; set; }

    string Condicao { get; set; }

    double Valor { get; set; }
}
