/*
 * Declares one boolean check of whether a company and branch use more than one taxation.
 */
using System.Data;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecParametrosDMSModulo
    {
        bool UsaMaisDeUmaTributacao(int Empresa, int Revenda, IDbTransaction transaction = null);
    }

}
