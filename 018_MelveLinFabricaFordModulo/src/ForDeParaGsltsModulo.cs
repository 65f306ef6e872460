/*
 * Reads one value, MAODEOBRA_NOVA, from FOR_DE_PARA_GSLTS for a given EMPRESA and MAODEOBRA pair,
 * using the DbContext inherited from BaseModulo.
 */
using MelveLin.Infra.Modulos;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.Fabrica.Ford.Modulo
{
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Necessário para o módulo.")]
    public class ForDeParaGsltsModulo : BaseModulo
    {
        public string ObterMaodeobraNova(int empresa, string maodeobra)
        {
            string sql = @"Select MAODEOBRA_NOVA From FOR_DE_PARA_GSLTS Where EMPRESA = :empresa AND MAODEOBRA = :maodeobra ";

            // Both arguments are bound as named parameters, so the property names of the anonymous
            // object must match :empresa and :maodeobra.
            return DbContext.ObterScalar<string>(sql,
                parameters: new
                {
                    empresa,
                    maodeobra
                });
        }
    }
}
