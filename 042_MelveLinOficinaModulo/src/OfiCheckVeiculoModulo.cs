/*
 * Reads and writes OFI_CHECK_VEICULO vehicle check records through the DbContext supplied to
 * BaseModulo. Every query is parameterised with ':' placeholders, and anonymous objects or models
 * are bound by property name. Most methods take an optional IDbTransaction that is passed to
 * DbContext, so they can run inside a caller's transaction. A record is identified by Empresa,
 * Revenda, Contato, Tipo and DtaRealizacao together. RetornaContatoOfiCheckVeiculo finds a contact
 * by chassis through OFI_ATENDIMENTO and OFI_ORDEM_SERVICO.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using static Dapper.SqlMapper;

namespace MelveLin.Oficina.Modulo
{
    public class OfiCheckVeiculoModulo : BaseModulo
    {
		public OfiCheckVeiculoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
		{
		}

		public List<CheckList> ObterCheckVeiculo(int empresa, int revenda, long contato, char tipo)
		{
			// The join to GER_USUARIO is an inner join, so a check whose USU_RESPONSAVEL has no
			// user row is left out of the list. Rows come back oldest first.
			var comandSql = @"select OCV.DTA_REALIZACAO DtaRealizacao, GUS.NOME Nome
                        from OFI_CHECK_VEICULO OCV, GER_USUARIO GUS
                        where OCV.EMPRESA = :empresa
                          and OCV.REVENDA = :revenda
                          and OCV.CONTATO = :contato
                          and OCV.TIPO    = :tipo
                          and GUS.USUARIO = OCV.USU_RESPONSAVEL
                        order by OCV.DTA_REALIZACAO";
			return DbContext.ObterLista<CheckList>(comandSql, new { empresa, revenda, contato, tipo });
		}

		public List<OfiCheckVeiculoModel> ObterListaOfiCheckVeiculo(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Returns every check of the company and Revenda, with no filter on contact or type
			// and no ordering.
			var comandSql = @"select EMPRESA Empresa,
                                  REVENDA Revenda,
                                  CONTATO Contato,
                                  TIPO Tipo,
                                  DTA_REALIZACAO DtaRealizacao,
                                  USU_RESPONSAVEL UsuResponsavel
                             from OFI_CHECK_VEICULO
                            where EMPRESA = :empresa
                             and REVENDA = :revenda ";

			return DbContext.ObterLista<OfiCheckVeiculoModel>(comandSql, new { empresa, revenda }, transaction);
		}

		public OfiCheckVeiculoModel ObterRegistroOfiCheckVeiculo(OfiCheckVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Every placeholder binds to a property of the same name on identificadorRegistro, so
			// all five key values must be set. DtaRealizacao must match exactly.
			var comandSql = @"select EMPRESA Empresa,
						          REVENDA Revenda,
						          CONTATO Contato,
						          TIPO Tipo,
						          DTA_REALIZACAO DtaRealizacao,
						          USU_RESPONSAVEL UsuResponsavel
						     from OFI_CHECK_VEICULO 
						    where EMPRESA = :Empresa
						      and REVENDA = :Revenda
						      and CONTATO = :Contato
						      and TIPO = :Tipo
						      and DTA_REALIZACAO = :DtaRealizacao";

			// Obter returns a single model for the full key.
			return DbContext.Obter<OfiCheckVeiculoModel>(comandSql, identificadorRegistro, transaction);
		}

		public List<OfiCheckVeiculoModel> ObterRegistroOfiCheckVeiculoTipoE(OfiCheckVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Tipo is fixed to 'E' in the SQL, so the Tipo and DtaRealizacao values of
			// identificadorRegistro are not used. Rows come back newest first, so the first
			// element is the latest 'E' check.
			var comandSql = @"select EMPRESA Empresa,
						          REVENDA Revenda,
						          CONTATO Contato,
						          TIPO Tipo,
						          DTA_REALIZACAO DtaRealizacao,
						          USU_RESPONSAVEL UsuResponsavel
						     from OFI_CHECK_VEICULO 
						    where EMPRESA = :Empresa
						      and REVENDA = :Revenda
						      and CONTATO = :Contato
						      and TIPO = 'E'
						      order by DTA_REALIZACAO desc";

			return DbContext.ObterLista<OfiCheckVeiculoModel>(comandSql, identificadorRegistro, transaction);
		}

		public void Insere(OfiCheckVeiculoModel registro, IDbTransaction transaction = null)
		{
			// Writes all six columns from the model's properties. DtaRealizacao is part of the
			// identifying key that ObterRegistroOfiCheckVeiculo looks up.
			var comandSql = @"Insert into OFI_CHECK_VEICULO 
                                (EMPRESA, 
                                REVENDA, 
                                CONTATO,
                                TIPO,
                                DTA_REALIZACAO,
                                USU_RESPONSAVEL)
                            Values 
                                (:Empresa, 
                                :Revenda, 
                                :Contato, 
                                :Tipo, 
                                :DtaRealizacao,
                                :UsuResponsavel) ";

			DbContext.Execute(comandSql, registro, transaction);
		}

        public long? RetornaContatoOfiCheckVeiculo(int empresa, int revenda, string chassi, DateTime dtaEmissao)
        {
            // Finds a contact that has a check dated from dtaEmissao to today and that also
            // belongs to an attendance for the chassi with a service order whose SITUACAO_OS is 0
            // or 1. dtaAtual is DateTime.Now.Date, which is today at 00:00. If DTA_REALIZACAO
            // stores a time, a check made later today falls outside the BETWEEN range.
            return DbContext.ObterScalar<long?>(
                @" Select CONTATO from OFI_CHECK_VEICULO
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and DTA_REALIZACAO between  :dtaEmissao
                        and  :dtaAtual
                        and CONTATO in (Select OAT.CONTATO from OFI_ATENDIMENTO OAT, OFI_ORDEM_SERVICO OOS
                                         where OAT.EMPRESA = :empresa
                                           and OAT.REVENDA = :revenda
                                           and OAT.CHASSI  = :chassi
                                           and OOS.EMPRESA = OAT.EMPRESA
                                           and OOS.REVENDA = OAT.REVENDA
                                           and OOS.CONTATO = OAT.CONTATO
                                           and OOS.SITUACAO_OS in (0, 1)) ", new { empresa, revenda, chassi, dtaEmissao, dtaAtual = DateTime.Now.Date });
        }
    }
}
