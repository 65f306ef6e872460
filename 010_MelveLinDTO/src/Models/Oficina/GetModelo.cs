/*
 * One service model of a company, with its code, description and ColunaArquivoTmo number.
 */
namespace MelveLin.DTO.Models.Oficina;
public class GetModelo
{
    public int Empresa { get; set; }
    public string ModeloServico { get; set; }
    public string DesModeloServico { get; set; }
    public int ColunaArquivoTmo { get; set; }
}
