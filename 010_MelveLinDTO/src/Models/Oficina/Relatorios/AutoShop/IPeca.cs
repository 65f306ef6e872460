/*
 * One part line. ValTotal is its own property and is not derived from Quantidade and ValUnitario.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;

public interface IPeca
{
    int Item { get; set; }

    string CodPeca { get; set; }

    string DesPeca { get; set; }

    double Quantidade { get; set; }

    double ValUnitario { get; set; }

    double ValTotal { get; set; }

    string UnidadeMedida { get; set; }
}
