/*
 * Handles a client's bank accounts in FAT_CLIENTE_BANCO, keyed by CLIENTE and CONTA_CORRENTE.
 * Before an insert or update, ValidaRegistro checks and normalises the third-party holder fields.
 * After a write that touches at least one row, RemoveOutrasContasDepositos clears CONTA_DEPOSITO
 * on the client's other accounts when the saved one is marked 'S', so the client keeps a single
 * deposit account. Writes that touch no row throw BeltaroException. In the update and delete
 * paths, that exception and any other is rethrown wrapped with a table-specific message.
 * InputVisiveisTelaBanco tells the screen whether the user has permission for function 29.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteBancoModulo : BaseModulo
    {
        public FatClienteBancoModulo() : this(null) { }
        public FatClienteBancoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public InputVisiveisTelaBancoResult InputVisiveisTelaBanco(int usuario)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // Only Funcao29 is filled in. It takes the result of PermissaoFuncao for this user.
            return new InputVisiveisTelaBancoResult
            {
                Funcao29 = funcoesGerais.PermissaoFuncao(usuario, 29)
            };
        }

        public List<FatClienteBancoModel> ObterListaFatClienteBanco(int cliente, IDbTransaction transaction = null)
        {
            var SQL = @"SELECT 
						CLIENTE Cliente,
						CONTA_CORRENTE ContaCorrente,
						CIDADE Cidade,
						ESPECIAL Especial,
						NRO_BANCO NroBanco,
						DES_BANCO DesBanco,
						NRO_AGENCIA NroAgencia,
						DES_AGENCIA DesAgencia,
						CONTA_DEPOSITO ContaDeposito,
						DIGITO_CONTA DigitoConta,
						DIGITO_AGENCIA DigitoAgencia,
						TIPO_CONTA TipoConta,
						TERCEIRO Terceiro,
						OUTRO_TITULAR OutroTitular
					FROM FAT_CLIENTE_BANCO
						WHERE CLIENTE = :cliente ";
            return DbContext.ObterLista<FatClienteBancoModel>(SQL, new { cliente }, transaction);
        }

        public void ValidaRegistro(ref FatClienteBancoModel registro)
        {
            // A third-party account ('S') needs a holder name, and the check throws before any SQL
            // runs.
            if (registro.Terceiro == 'S' && registro.OutroTitular == null)
            {
                throw new BeltaroException("Para contas definidas como 'Conta de Terceiro', o campo 'Outro Titular' é de preenchimento obrigatório");
            }

            // A null Terceiro counts as 'N', and a leftover OutroTitular is cleared. Any other
            // value of Terceiro keeps OutroTitular as given.
            if ((registro.Terceiro ?? 'N') == 'N' && registro.OutroTitular != null)
            {
                registro.OutroTitular = null;
            }
        }

        public void RemoveOutrasContasDepositos(FatClienteBancoModel registro, IDbTransaction transaction = null)
        {
            if (registro.ContaDeposito == 'S')
            {
                // Uses the new Cliente and ContaCorrente. Example: a client has A marked 'S' and
                // B; saving C with 'S' turns A to 'N', and C stays 'S'.
                var SQL = @"UPDATE FAT_CLIENTE_BANCO SET 
						CONTA_DEPOSITO = 'N'
					WHERE
						CLIENTE = :Cliente
						AND CONTA_CORRENTE != :ContaCorrente ";

                // Runs in the caller's transaction when one is given, so this change is undone if
                // that transaction rolls back.
                DbContext.Execute(SQL, registro, transaction);
            }
        }
        public string CriaRegistroFatClienteBanco(FatClienteBancoModel registro, IDbTransaction transaction = null)
        {
            ValidaRegistro(ref registro);

            var SQL = @"INSERT INTO FAT_CLIENTE_BANCO (
					CLIENTE,
					CONTA_CORRENTE,
					CIDADE,
					ESPECIAL,
					NRO_BANCO,
					DES_BANCO,
					NRO_AGENCIA,
					DES_AGENCIA,
					CONTA_DEPOSITO,
					DIGITO_CONTA,
					DIGITO_AGENCIA,
					TIPO_CONTA,
					TERCEIRO,
					OUTRO_TITULAR)
					VALUES (
					:Cliente,
					:ContaCorrente,
					:Cidade,
					:Especial,
					:NroBanco,
					:DesBanco,
					:NroAgencia,
					:DesAgencia,
					:ContaDeposito,
					:DigitoConta,
					:DigitoAgencia,
					:TipoConta,
					:Terceiro,
					:OutroTitular)";

            int LinhasAfetadas = DbContext.Execute(SQL, registro, transaction);

            // Other accounts are reset only after the insert succeeds, so a failed insert leaves
            // the existing deposit account as it was.
            if (LinhasAfetadas > 0)
            {
                RemoveOutrasContasDepositos(registro, transaction);

                return $"Registro gravado com sucesso";
            }
            else
            {
                throw new BeltaroException("Nenhum registro foi gravado");
            }
        }

        public string AlteraRegistroFatClienteBanco(FatClienteBancoModel registro, FatClienteBancoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Runs outside the try block, so a validation error reaches the caller without the
            // FAT_CLIENTE_BANCO wrapper.
            ValidaRegistro(ref registro);

            var SQL = @"UPDATE FAT_CLIENTE_BANCO SET 
						CLIENTE = :Cliente,
						CONTA_CORRENTE = :ContaCorrente,
						CIDADE = :Cidade,
						ESPECIAL = :Especial,
						NRO_BANCO = :NroBanco,
						DES_BANCO = :DesBanco,
						NRO_AGENCIA = :NroAgencia,
						DES_AGENCIA = :DesAgencia,
						CONTA_DEPOSITO = :ContaDeposito,
						DIGITO_CONTA = :DigitoConta,
						DIGITO_AGENCIA = :DigitoAgencia,
						TIPO_CONTA = :TipoConta,
						TERCEIRO = :Terceiro,
						OUTRO_TITULAR = :OutroTitular
					WHERE
						CLIENTE = :OriginalCliente
					AND CONTA_CORRENTE = :OriginalContaCorrente";

            try
            {
                var linhasAfetadas = DbContext.Execute(SQL, new FatClienteBancoUpdateModel(registro, identificadorRegistro), transaction);

                if (linhasAfetadas > 0)
                {
                    RemoveOutrasContasDepositos(registro, transaction);

                    return $"Registro atualizado com sucesso";
                }
                else
                    throw new BeltaroException("Nenhum registro foi atualizado");
            }
            catch (Exception ex)
            {
                // The message adds the full ex.ToString(), and ex.Message is passed as a separate
                // argument.
                throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'FAT_CLIENTE_BANCO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
            }
        }
        public string ExcluiRegistroFatClienteBanco(int cliente, string contaCorrente, IDbTransaction transaction = null)
        {
            var SQL = @"DELETE FROM FAT_CLIENTE_BANCO WHERE CLIENTE = :Cliente
					AND CONTA_CORRENTE = :ContaCorrente";

            try
            {
                int LinhasAfetadas = DbContext.Execute(SQL, new FatClienteBancoModel { Cliente = cliente, ContaCorrente = contaCorrente }, transaction);

                // Example: deleting a matching account returns "1 registro(s) excluído(s) com
                // sucesso".
                if (LinhasAfetadas > 0)
                    return $"{LinhasAfetadas} registro(s) excluído(s) com sucesso";
                else
                    throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, $"Erro ao excluir registro na tabela 'FAT_CLIENTE_BANCO'." + ex.ToString(), ex.Message);
            }
        }
    }
}
