using System;
using System.Data;
using System.Linq;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo;

public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
{
    /// <summary>
    /// UPDATE of every column of OFI_PARAMETRO that OfiParametroCompletoModel maps with [Column],
    /// each set from its property, for one company and store. Built once from the model, as the
    /// SELECT of ObterRegistroOfiParametro is.
    /// </summary>
    private static readonly Lazy<string> sqlAlteraOfiParametro = new Lazy<string>(() => MontaUpdateOfiParametro(typeof(OfiParametroCompletoModel)));

    /// <summary>
    /// Builds "UPDATE OFI_PARAMETRO SET COLUNA = :Propriedade, ... WHERE EMPRESA = :Empresa AND
    /// REVENDA = :Revenda" from the [Column] attributes of the model's public properties. The key
    /// columns and the properties without [Column] are left out of the SET.
    /// </summary>
    public static string MontaUpdateOfiParametro(Type modelo)
    {
        var colunas = modelo.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
            .Select(p => new { Propriedade = p.Name, Coluna = (System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>(p))?.Name })
            .Where(c => !string.IsNullOrEmpty(c.Coluna) && c.Coluna != "EMPRESA" && c.Coluna != "REVENDA")
            .Select(c => c.Coluna + " = :" + c.Propriedade);

        return "UPDATE OFI_PARAMETRO\n   SET " + string.Join(",\n       ", colunas) + "\n WHERE EMPRESA = :Empresa\n   AND REVENDA = :Revenda";
    }

    /// <summary>
    /// Saves the workshop parameters of the request's company and store, every mapped column from
    /// the request, in the caller's transaction.
    /// </summary>
    public void AlteraOfiParametro(OfiParametroCompletoModel request, IDbTransaction transaction = null)
    {
        DbContext.Execute(sqlAlteraOfiParametro.Value, request, transaction);
    }
}
