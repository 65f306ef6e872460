/*
 * Reads CRM parameters per empresa and revenda: either a campaign display flag or the whole
 * parameter record.
 */
using System.Data;
using MelveLin.DTO.Models.CRM;

namespace MelveLin.DTO.Interfaces.CRM
{
    public interface ICacParametroModulo
    {
        bool MostrarCampanhas(int empresa, int revenda);
        CacParametroCompletoModel ObterRegistroCacParametro(int empresa, int revenda, IDbTransaction transaction = null);
    }
}
