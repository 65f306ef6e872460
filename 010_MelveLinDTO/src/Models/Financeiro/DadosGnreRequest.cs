/*
 * Pairs an X509 certificate with a FinGnreParametrosModel parameter set for one GNRE request;
 * neither property is validated.
 */
using System.Security.Cryptography.X509Certificates;
using MelveLin.DTO.Models.Financeiro.GNRE;

namespace MelveLin.DTO.Models.Financeiro;

public class DadosGnreRequest
{
    public X509Certificate2 Certificado { get; set; }
    public FinGnreParametrosModel Parametros { get; set; }
}
