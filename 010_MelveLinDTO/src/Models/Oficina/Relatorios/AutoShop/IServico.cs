/*
 * One service line, with Tempo where the part line has Quantidade.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;

public interface IServico
{
    int Item { get; set; }

    string CodServico { get; set; }

    string DesServico { get; set; }

    double Tempo { get; set; }

    double ValUnitario { get; set; }

    double ValTotal { get; set; }
}
