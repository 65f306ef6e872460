/*
 * One part line of the report. ValTotal is its own property and is not computed here from
 * Quantidade and ValUnitario.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech;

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
