/*
 * Exports client records for clients with recent workshop attendances at one company and dealer as
 * ScaSegmentoRmaModel rows, adapting string concatenation to the database in use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;

using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivoUrgcdbModulo : BaseModulo
    {
        public List<ScaSegmentoRmaModel> ObterListaSegmentoRma(ScaParametroModel parametro, IDbTransaction transaction = null)
        {
            //Clientes que compraram nos ultimos 300 dias embenda na Empresa parametro
            var dataInicial = DateTime.Now.AddDays(-300);
            // The cutoff keeps the current time of day, so it falls exactly 300 days before the
            // call. CnpjCpf takes the CPF for 'F' clients and the CGC for 'J' clients, and is null
            // for any other FISJUR value. Email falls back to the home address only when the work
            // address is null. TipoRegistro is 'I' for clients with no last movement date and 'U'
            // otherwise. Phone and fax use CONCAT on SQL Server and the || operator on other
            // databases.
            var sql = @$"
					select 
						:NumeroDn Concessionaria ,
						case fc.FISJUR
							when 'F' then cast(fpf.CPF as varchar(11))
							when 'J' then fpj.CGC
						end CnpjCpf,
						fc.FISJUR TipoPessoa,
						fc.FANTASIA RazaoSocial,
						fc.NOME NomeClienteResumido,
						fc.TIPOCLI TipoCliente,
						fc.OFICINA_PROPRIA OficinaPropria,
						{(DbContext.IsSqlServer() ? "CONCAT(fc.DDD_TELEFONE, fc.TELEFONE)" : "fc.DDD_TELEFONE || fc.TELEFONE")}  Telefone,
						{(DbContext.IsSqlServer() ? "CONCAT(fc.DDD_FAX, fc.FAX) " : "fc.DDD_FAX || fc.FAX")} Fax,
						case
							when fc.E_MAIL_TRABALHO is null then fc.E_MAIL_CASA
							else fc.E_MAIL_TRABALHO
						end Email,
						case
							when fc.DTA_ULTIMO_MOVIMENTO is null then 'I'
							else 'U'
						end TipoRegistro,
						fpj.INSCRICAO_ESTADUAL InscricaoEstadual	
					from FAT_CLIENTE fc
						left join FAT_PESSOA_FISICA fpf on 
							fpf.CLIENTE = fc.CLIENTE
						left join FAT_PESSOA_JURIDICA fpj on 
							fpj.CLIENTE = fc.CLIENTE
					where exists (select 1
						from OFI_ATENDIMENTO oa
							join CAC_CONTATO cc
								on cc.EMPRESA = oa.EMPRESA
								and cc.REVENDA = oa.REVENDA
								and cc.CONTATO = oa.CONTATO
							join FAT_MOVIMENTO_CAPA fmc
								on oa.EMPRESA = fmc.EMPRESA
								and oa.REVENDA = fmc.REVENDA
								and oa.CONTATO = fmc.CONTATO
						where 
							oa.DTA_AGENDAMENTO >= :dataInicial
							and oa.CLIENTE_FATURAMENTO  = fc.CLIENTE
											and oa.EMPRESA = :Empresa
											and oa.REVENDA = :Revenda)";
            // NumeroDn is only echoed back as the Concessionaria column.
            return DbContext.ObterLista<ScaSegmentoRmaModel>(sql, new
            {
                parametro.Empresa,
                parametro.Revenda,
                parametro.NumeroDn,
                dataInicial
            }, transaction);

        }
    }
}
