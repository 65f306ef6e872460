/*
 * Holds four string properties for a report header, with no validation attributes; each is null
 * until assigned.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class DadosCabecalhoRelatorioConsultaGarantiaRENNOTIAModel
{
    public string NomeEmpresa { get; set; }
    public string RazaoSocial { get; set; }
    public string Titulo { get; set; }
    public string Usuario { get; set; }
}
