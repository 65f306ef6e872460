/*
 * Keeps per-client, per-model replacement intervals in FAT_CLIENTE_PERIODO_TROCA, as a distance or
 * counter value (KM_TROCA) and a number of days. Rows are keyed by client and model. It offers
 * list, single read, insert, update and delete through the inherited DbContext with an optional
 * transaction. Write methods throw BeltaroException when no row is affected.
 * InputVisiveisPeriodoTroca chooses the caption for the distance field from the TipoMarca value of
 * GerRevendaModulo.
 */
using System;
using System.Data;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Geral.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClientePeriodoTrocaModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        public FatClientePeriodoTrocaModulo() : this(null)
        {
        }

        public FatClientePeriodoTrocaModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<FatClientePeriodoTrocaModel> ObterListaFatClientePeriodoTroca(int cliente, IDbTransaction transaction = null)
        {
            // Returns every model row of the client, without joining any description table.
            string sql = @"SELECT 
						CLIENTE Cliente,
						MODELO Modelo,
						KM_TROCA KmTroca,
						DIAS_TROCA DiasTroca
					FROM FAT_CLIENTE_PERIODO_TROCA
						WHERE CLIENTE = :cliente ";
            return base.DbContext.ObterLista<FatClientePeriodoTrocaModel>(sql, new { cliente = cliente }, transaction);
        }

        public string CriaRegistroFatClientePeriodoTroca(FatClientePeriodoTrocaModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO FAT_CLIENTE_PERIODO_TROCA (
					CLIENTE,
					MODELO,
					KM_TROCA,
					DIAS_TROCA)
					VALUES (
					:Cliente,
					:Modelo,
					:KmTroca,
					:DiasTroca)";
            int rowsAffected = base.DbContext.Execute(sql, registro, transaction);
            if (rowsAffected > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                throw new BeltaroException("Nenhum registro foi gravado");
            }
        }

        public string AlteraRegistroFatClientePeriodoTroca(FatClientePeriodoTrocaModel registro, FatClientePeriodoTrocaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Client and model can both be rewritten. The Original* values locate the existing
            // row.
            string sql = @"UPDATE FAT_CLIENTE_PERIODO_TROCA SET 
						CLIENTE = :Cliente,
						MODELO = :Modelo,
						KM_TROCA = :KmTroca,
						DIAS_TROCA = :DiasTroca
					WHERE
						CLIENTE = :OriginalCliente
					AND MODELO = :OriginalModelo";
            try
            {
                int rowsAffected = base.DbContext.Execute(sql, new FatClientePeriodoTrocaUpdateModel(registro, identificadorRegistro), transaction);
                if (rowsAffected > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    throw new BeltaroException("Nenhum registro foi atualizado");
                }
            }
            catch (Exception exception)
            {
                // This catch also wraps the zero-rows exception thrown in the try block, so every
                // failure reaches the caller in this form.
                throw new BeltaroException(exception, "Erro ao atualizar registro na tabela 'FAT_CLIENTE_PERIODO_TROCA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception.ToString(), exception.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        public string ExcluiRegistroFatClientePeriodoTroca(int cliente, string modelo, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM FAT_CLIENTE_PERIODO_TROCA WHERE CLIENTE = :Cliente
					AND MODELO = :Modelo";
            try
            {
                // The model is used only to carry Cliente and Modelo for the two placeholders.
                int rowsAffected = base.DbContext.Execute(sql, new FatClientePeriodoTrocaModel() { Cliente = cliente, Modelo = modelo }, transaction);
                if (rowsAffected > 0)
                {
                    return rowsAffected + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    throw new BeltaroException("Nenhum registro foi excluído.");
                }
            }
            catch (Exception exception)
            {
                // This catch also wraps the zero-rows exception from the try block.
                throw new BeltaroException(exception, "Erro ao excluir registro na tabela 'FAT_CLIENTE_PERIODO_TROCA'." + exception.ToString(), exception.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        public InputVisiveisPeriodoTrocaModel InputVisiveisPeriodoTroca(int empresa, int revenda)
        {

            // The module is built from the company and revenda passed in, and only its TipoMarca
            // is read.
            var modulo = new MelveLin.Geral.Modulos.GerRevendaModulo(empresa, revenda);
            var revendaRecord = modulo.TipoMarca;

            var model = new InputVisiveisPeriodoTrocaModel();
            model.KmCaption = "Kilometragem";

            // "Q" and "T" switch the caption to "Horímetro". Any other value, including null,
            // keeps "Kilometragem", because a switch on a null string simply matches no case.
            switch (revendaRecord)
            {
                case "Q":
                case "T":
                    model.KmCaption = "Horímetro";
                    break;
            }

            return model;

        }

        public FatClientePeriodoTrocaModel ObterRegistroFatClientePeriodoTroca(FatClientePeriodoTrocaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						CLIENTE Cliente,
						MODELO Modelo,
						KM_TROCA KmTroca,
						DIAS_TROCA DiasTroca
					FROM FAT_CLIENTE_PERIODO_TROCA 
					WHERE 
						CLIENTE = :Cliente
					AND MODELO = :Modelo";
            // The identifier supplies Cliente and Modelo by property name.
            return base.DbContext.Obter<FatClientePeriodoTrocaModel>(sql, identificadorRegistro, transaction);
        }
    }
}
