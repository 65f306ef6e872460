/*
 * Holds two integer price-policy codes, one for parts and one for services.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoServicoPoliticaPrecoRENNOTIA
{
    public int PoliticaPrecoPecas { get; set; }
    public int PoliticaPrecoServicos { get; set; }
}
