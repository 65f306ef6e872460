/*
 * Lists the other vendedores linked to a cliente within one empresa and revenda, with each
 * vendedor's usuario and that usuario's name. The query joins FAT_CLIENTE_VENDEDOR to
 * GER_DEPARTAMENTO rows with IDENTIFICACAO 'V', then to FAT_VENDEDOR, then to GER_USUARIO. The
 * given vendedor is excluded from the result. Both methods run the same SQL, one returning every
 * match and the other a single record.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
	public class FatVendedorClienteAtendimetoModulo : BaseModulo
	{
        public List<FatVendedorClienteAtendimetoModel> ObterListaFatVendedorClienteAtendimeto(int empresa, int revenda, int vendedor, int cliente, IDbTransaction transaction = null)
        {
            // The inner joins are written in the WHERE clause. A link is dropped when its
            // department is not 'V' or when its vendedor has no usuario. For example, if cliente
            // 10 has vendedores 5 and 7 and vendedor 5 is passed, only vendedor 7's row comes
            // back.
            var sql = @"  select FCV.VENDEDOR, USU.NOME, FV.USUARIO 
                        from FAT_CLIENTE_VENDEDOR FCV, GER_DEPARTAMENTO GD,  
                             FAT_VENDEDOR FV, GER_USUARIO USU 
                        where FCV.CLIENTE =  :cliente 
                          and FCV.EMPRESA =  :empresa 
                          and FCV.REVENDA =  :revenda 
                          and FCV.VENDEDOR <>  :vendedor 
                          and GD.DEPARTAMENTO = FCV.DEPARTAMENTO 
                          and GD.EMPRESA = FCV.EMPRESA 
                          and GD.REVENDA = FCV.REVENDA 
                          and GD.IDENTIFICACAO = 'V'  
                          and FV.VENDEDOR = FCV.VENDEDOR 
                          and FV.EMPRESA = FCV.EMPRESA 
                          and FV.REVENDA = FCV.REVENDA 
                          and FV.USUARIO = USU.USUARIO ";
            // Parameters bind by name, so the property order does not have to match the SQL.
            return DbContext.ObterLista<FatVendedorClienteAtendimetoModel>(sql, new { cliente, empresa, revenda, vendedor }, transaction);
        }

        public FatVendedorClienteAtendimetoModel ObterRegistroFatVendedorClienteAtendimeto(int empresa, int revenda, int vendedor, int cliente, IDbTransaction transaction = null)
        {
            var sql = @"  select FCV.VENDEDOR, USU.NOME, FV.USUARIO 
                        from FAT_CLIENTE_VENDEDOR FCV, GER_DEPARTAMENTO GD, 
                             FAT_VENDEDOR FV, GER_USUARIO USU
                        where FCV.CLIENTE =  :cliente
                          and FCV.EMPRESA =  :empresa
                          and FCV.REVENDA =  :revenda
                          and FCV.VENDEDOR <>  :vendedor
                          and GD.DEPARTAMENTO = FCV.DEPARTAMENTO 
                          and GD.EMPRESA = FCV.EMPRESA 
                          and GD.REVENDA = FCV.REVENDA 
                          and GD.IDENTIFICACAO = 'V'  
                          and FV.VENDEDOR = FCV.VENDEDOR 
                          and FV.EMPRESA = FCV.EMPRESA 
                          and FV.REVENDA = FCV.REVENDA 
                          and FV.USUARIO = USU.USUARIO ";
            // The query is the same as the list query and has no ORDER BY, so with several matches
            // the SQL does not fix which row is returned.
            return DbContext.Obter<FatVendedorClienteAtendimetoModel>(sql, new { empresa, revenda, vendedor, cliente }, transaction);
        }
    }
}
