using System.Data;
using MelveLin.DTO.Models.Fabrica.Lorneren;

namespace MelveLin.DTO.Interfaces.Fabrica.Lorneren
{
    /// <summary>
    /// Lorneren parameters per dealership. EnableUtiliza_MyLorneren returns a string, not a bool.
    /// </summary>
    public interface IHonParametroModulo
    {
        string EnableUtiliza_MyLorneren(int empresa, int revenda);
        HonParametroRecallModel ObterDadosRecall(int empresa, int revenda, IDbTransaction transaction = null);
        HonParametroModel Obter(int empresa, int revenda, IDbTransaction transaction = null);
    }
}
