using System;
using System.Data;
using MelveLin.DTO.Constants.Enumeradores;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo;

public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
{
    /// <summary>
    /// Retornar os Departamentos dos parâmetros (OS Interna, OS Externa e Interna Débito)
    /// </summary>
    public ObterDepartamentoParametroModel ObterDepartamentosParametros(int empresa, int revenda, IDbTransaction conexao = null)
    {
            
        var query = @"SELECT DEPARTAMENTO_OSINTERNA AS DepartamentoOsInterna, DEPARTAMENTO_OSEXTERNA AS DepartamentoOsExterna, DEPTO_INTERNA_DEBITO AS DepartamentoInternaDebito
                            from OFI_PARAMETRO where EMPRESA = :empresa and REVENDA = :revenda ";

        return DbContext.Obter<ObterDepartamentoParametroModel>(query, new { Empresa = empresa, Revenda = revenda }, conexao);
    }

    public int RetornaCondicaoNaoNegociavel(int Empresa, int Revenda, IDbTransaction transaction = null)
    {
        const string query =
            @"select CONDICAO_NAO_NEGOCIAVEL
                              from OFI_PARAMETRO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda";

        // A missing row or a null column both come back as null here.
        var retorno = DbContext.ObterScalar<int?>(query, new { Empresa, Revenda }, transaction);
        // With no settings row or no condition configured, the result is 0.
        return retorno ?? 0;
    }

    public DateTime ObterDtaCalendario(int empresa, int revenda, DateTime data)
    {
        // A row comes back only when the branch blocks Sundays and holidays ('S') and the calendar
        // marks that exact date as type 'F'.
        const string sqlObterDtaCalendario =
            @"select DTA_CALENDARIO DtaCalendario from OFI_PARAMETRO OP, GER_CALENDARIO GC
                           where OP.EMPRESA = :empresa
                             and OP.REVENDA = :revenda
                             and OP.EMPRESA = GC.EMPRESA 
                             and OP.REVENDA = GC.REVENDA 
                             and OP.BLOQ_DOMINGO_FERIADO = 'S'
                             and GC.DTA_CALENDARIO = :data
                             and GC.TIPO_DA_DATA = 'F'";

        object objParametros = new
        {
            empresa,
            revenda,
            data,
        };

        // No transaction is passed here, unlike the other reads, so this query runs outside any
        // transaction the caller holds.
        string retorno = DbContext.Obter<string>(sqlObterDtaCalendario, objParametros);
        // Convert.ToDateTime on a null string gives DateTime.MinValue, so MinValue means the date
        // is not a blocked holiday, and callers must compare against it rather than null.
        return string.IsNullOrEmpty(retorno) ? Convert.ToDateTime((string)null) : Convert.ToDateTime(retorno);
    }

    public OfiParametroCompletoModel ObterRegistroOfiParametro(int empresa, int revenda, IDbTransaction transaction = null)
    {
        return this.ObterRegistroOfiParametro(new OfiParametroBaseModel() { Empresa = empresa, Revenda = revenda}, transaction);
    }
}
