/*
 * One service line. Tempo sits where IPeca has Quantidade, and ValTotal is a stored value.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech;

public interface IServico
{
    int Item { get; set; }

    string CodServico { get; set; }

    string DesServico { get; set; }

    double Tempo { get; set; }

    double ValUnitario { get; set; }

    double ValTotal { get; set; }
}
