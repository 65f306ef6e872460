/*
 * Reads and writes rows of FAT_CLIENTE_INVESTIMENTO_EQUIP, each identified by the three columns
 * CLIENTE, INVESTIMENTO and EQUIPAMENTO. The screen-level create checks a request and splits its
 * quantity into one single-unit row per unit. It hands each row to the plain insert, which assigns
 * an EQUIPAMENTO number when the model carries 0. Inserts and updates take one of two paths:
 * without a transaction they run through Conexao.GetInstance(), and with one they run on the
 * shared DbContext inside it. Reads, deletes and the existence check go through DbContext or the
 * base class, and one helper decides from the revenda's TipoMarca whether the tower field is
 * shown.
 */
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Faturamento;
using System.Data;
using MelveLin.Utils;
using System;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.Faturamento;

namespace MelveLin.Faturamento.Modulo
{
    public class FatClienteInvestimentoEquipModulo : BaseModulo
    {
        public FatClienteInvestimentoEquipModulo() : this(null) { }

        public FatClienteInvestimentoEquipModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {

        }

        /// <summary>
        /// TorreVisible is true only when the revenda's TipoMarca equals "Q" exactly; any other
        /// value, including null, leaves it false.
        /// </summary>
        public InputVisiveisEquipamentosNecessariosModel InputVisiveisEquipamentosNecessarios(int empresa, int revenda)
        {
            var gerRevendaModulo = new GerRevendaModulo(empresa, revenda);
            var tipoMarca = gerRevendaModulo.TipoMarca;

            return new InputVisiveisEquipamentosNecessariosModel()
            {
                TorreVisible = tipoMarca == "Q"
            };
        }

        /// <summary>
        /// Fetches the row that matches all three key values taken from identificadorRegistro; the
        /// optional transaction lets the read run inside a caller's transaction.
        /// </summary>
        public FatClienteInvestimentoEquipModel ObterRegistroFatClienteInvestimentoEquip(FatClienteInvestimentoEquipBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						CLIENTE Cliente,
						INVESTIMENTO Investimento,
						EQUIPAMENTO Equipamento,
						EMPRESA Empresa,
						MODELO Modelo,
						QTD_PRETENDIDA QtdPretendida,
						POSSIBILIDADE_FECHAR PossibilidadeFechar,
						PRETENDIDO_NU PretendidoNu,
						PRECO Preco,
						DTA_FECHAMENTO DtaFechamento,
						INTERESSE Interesse,
						CANCELADO Cancelado,
						OPCIONAL_TORRE OpcionalTorre
					FROM FAT_CLIENTE_INVESTIMENTO_EQUIP 
					WHERE 
						CLIENTE = :Cliente
					AND INVESTIMENTO = :Investimento
					AND EQUIPAMENTO = :Equipamento";

            FatClienteInvestimentoEquipModel result = DbContext.Obter<FatClienteInvestimentoEquipModel>(query, identificadorRegistro, transaction, internalExec: false);
            return result;
        }

        /// <summary>
        /// Returns every equipment row of one investment, cancelled ones included, because no
        /// CANCELADO filter is applied.
        /// </summary>
        public List<FatClienteInvestimentoEquipModel> ObterListaInvestimentoEquip(int Cliente, int Investimento)
        {
            string query = @"SELECT 
						CLIENTE Cliente,
						INVESTIMENTO Investimento,
						EQUIPAMENTO Equipamento,
						EMPRESA Empresa,
						MODELO Modelo,
						QTD_PRETENDIDA QtdPretendida,
						POSSIBILIDADE_FECHAR PossibilidadeFechar,
						PRETENDIDO_NU PretendidoNu,
						PRECO Preco,
						DTA_FECHAMENTO DtaFechamento,
						INTERESSE Interesse,
						CANCELADO Cancelado,
						OPCIONAL_TORRE OpcionalTorre
					FROM FAT_CLIENTE_INVESTIMENTO_EQUIP
					WHERE CLIENTE = :Cliente and INVESTIMENTO = :Investimento";

            List<FatClienteInvestimentoEquipModel> result = DbContext.ObterLista<FatClienteInvestimentoEquipModel>(query, new { Cliente, Investimento }, null);
            return result;
        }

        /// <summary>
        /// A lighter projection of the same rows, used when equipment is nested under investments;
        /// QTD_PRETENDIDA is aliased to Quantidade and CANCELADO to CanceladoBD, so the target
        /// model is filled under those names.
        /// </summary>
        public List<FatClienteInvestimentoEquipamentoSimplesModel> ObterListaSimples(int pCliente, int pInvestimento)
        {
            string query = @"Select	CLIENTE Cliente,
								INVESTIMENTO Investimento,
								EQUIPAMENTO Equipamento,
								EMPRESA Empresa,
								MODELO Modelo,
								QTD_PRETENDIDA Quantidade,
								PRECO Preco,
								OPCIONAL_TORRE OpcionalTorre,
								CANCELADO CanceladoBD
					FROM FAT_CLIENTE_INVESTIMENTO_EQUIP
					WHERE CLIENTE = :Cliente and INVESTIMENTO = :Investimento";

            List<FatClienteInvestimentoEquipamentoSimplesModel> result = DbContext.ObterLista<FatClienteInvestimentoEquipamentoSimplesModel>(query, new { Cliente = pCliente, Investimento = pInvestimento });
            return result;
        }

        /// <summary>
        /// Validation runs before any insert, so a missing Modelo or PretendidoNu writes nothing.
        /// Field names are appended without a separator: with both missing the message reads
        /// "Campo(s) Inválido(s):'Modelo''Interesse Em'".
        /// </summary>
        public string CriaClienteInvestimentoEquipTela(FatClienteInvestimentoEquipModel model)
        {
            // A null quantity becomes 0, and a quantity of zero or below skips the loop entirely
            // while the method still returns the success message.
            int QdtPretendida = model.QtdPretendida.GetValueOrDefault();
            var errorList = "";

            if (string.IsNullOrEmpty(model.Modelo)) { errorList += "'Modelo'"; }
            if (model.PretendidoNu == null) { errorList += "'Interesse Em'"; }

            if (!string.IsNullOrEmpty(errorList))
            {
                throw new BeltaroException("Campo(s) Inválido(s):" + errorList);
            }

            // Each unit becomes its own row: QtdPretendida 3 produces three inserts with
            // QtdPretendida 1 each. Because Equipamento is set to 0, each insert fetches a number
            // separately inside CriaClienteInvestimentoEquip.
            for (int i = 0; i < QdtPretendida; i++)
            {
                FatClienteInvestimentoEquipModel record = new FatClienteInvestimentoEquipModel();
                {
                    record.Cliente = model.Cliente;
                    record.Investimento = model.Investimento;
                    record.Equipamento = 0;
                    record.Empresa = model.Empresa;
                    record.Modelo = model.Modelo;
                    record.QtdPretendida = 1;
                    record.PossibilidadeFechar = model.PossibilidadeFechar;
                    record.PretendidoNu = model.PretendidoNu ?? 'N';
                    record.Preco = model.Preco;
                    record.DtaFechamento = model.DtaFechamento;
                    record.Interesse = model.Interesse;
                    // Cancelado is forced to 'N' whatever the input carries.
                    record.Cancelado = 'N';
                    record.OpcionalTorre = model.OpcionalTorre;
                }

                // No transaction is passed, so every unit takes the Conexao.GetInstance() branch
                // of the insert.
                CriaClienteInvestimentoEquip(record);
            }

            return "Registro gravado com sucesso";
        }

        public string CriaClienteInvestimentoEquip(FatClienteInvestimentoEquipModel model, IDbTransaction transaction = null)
        {
            // The fetched number is written back into the caller's model, so after the call
            // model.Equipamento holds the key that was inserted.
            if (model.Equipamento == 0)
            {
                model.Equipamento = (new FuncoesGerais()).BuscaProximoNumero(1, 1, "FAT_CLIENTE_INVESTIMENTO_EQUIP", "EQUIPAMENTO");
            }

            string query = @"INSERT INTO FAT_CLIENTE_INVESTIMENTO_EQUIP (
					CLIENTE,
					INVESTIMENTO,
					EQUIPAMENTO,
					EMPRESA,
					MODELO,
					QTD_PRETENDIDA,
					POSSIBILIDADE_FECHAR,
					PRETENDIDO_NU,
					PRECO,
					DTA_FECHAMENTO,
					INTERESSE,
					CANCELADO,
					OPCIONAL_TORRE)
					VALUES (
					:Cliente,
					:Investimento,
					:Equipamento,
					:Empresa,
					:Modelo,
					:QtdPretendida,
					:PossibilidadeFechar,
					:PretendidoNu,
					:Preco,
					:DtaFechamento,
					:Interesse,
					:Cancelado,
					:OpcionalTorre)";

            // Without a transaction the statement goes through Conexao.GetInstance() rather than
            // DbContext; with one it runs on DbContext inside that transaction. The affected-row
            // count is discarded and the same message is returned either way.
            if (transaction == null)
            {
                int result = Conexao.GetInstance().Execute(query, model);
            }
            else
            {
                int result = DbContext.Execute(query, model, transaction);
            }

            return "Registro gravado com sucesso";
        }

        /// <summary>
        /// Every non-key column is set from the model, while the three key columns only select the
        /// row. The row count is not checked, so a key that matches nothing still reports success.
        /// </summary>
        public string AlteraClienteInvestimentoEquip(FatClienteInvestimentoEquipModel model, IDbTransaction transaction = null)
        {
            string query = @"Update FAT_CLIENTE_INVESTIMENTO_EQUIP Set 
							EMPRESA = :Empresa, 
							MODELO = :Modelo, 
							QTD_PRETENDIDA = :QtdPretendida, 
							POSSIBILIDADE_FECHAR = :PossibilidadeFechar,
							PRETENDIDO_NU = :PretendidoNu,
							PRECO = :Preco,
							DTA_FECHAMENTO = :DtaFechamento,
							INTERESSE = :Interesse,
							CANCELADO = :Cancelado,
							OPCIONAL_TORRE = :OpcionalTorre
						Where CLIENTE = :Cliente
							and INVESTIMENTO = :Investimento
							and EQUIPAMENTO = :Equipamento";

            if (transaction == null)
            {
                int result = Conexao.GetInstance().Execute(query, model);
            }
            else
            {
                int result = DbContext.Execute(query, model, transaction);
            }

            return "Registro atualizado com sucesso";
        }

        public String ExcluiRegistroFatClienteInvestimentoEquip(int cliente, int investimento, int equipamento, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM FAT_CLIENTE_INVESTIMENTO_EQUIP WHERE CLIENTE = :Cliente
					AND INVESTIMENTO = :Investimento
					AND EQUIPAMENTO = :Equipamento";

            // The 'Nenhum registro foi excluído' exception is thrown inside the try, so it reaches
            // the caller wrapped by the catch below, just like a database error.
            try
            {
                var result = DbContext.Execute(query, new FatClienteInvestimentoEquipModel { Cliente = cliente, Investimento = investimento, Equipamento = equipamento }, transaction);
                if (result > 0)
                {
                    return result.ToString() + " registro(s) excluído(s) com sucesso";
                }
                throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao excluir registro na tabela 'FAT_CLIENTE_INVESTIMENTO_EQUIP'." + e.ToString(), e.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Delegates to BaseModulo.ExisteRegistro with the table name, a WHERE fragment over the
        /// full three-part key and the matching parameters.
        /// </summary>
        public bool ExisteRegistro(int pCliente, int pInvestimento, int pEquipamento, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("FAT_CLIENTE_INVESTIMENTO_EQUIP", "CLIENTE = :Cliente and INVESTIMENTO = :Investimento and EQUIPAMENTO = :Equipamento", new { Cliente = pCliente, Investimento = pInvestimento, Equipamento = pEquipamento }, transaction);
        }

        /// <summary>
        /// Returns the client's equipment rows whose CANCELADO is 'N' or null, since coalesce
        /// treats a null as not cancelled.
        /// </summary>
        public List<EquipamentoClienteVisitaModel> ListaClienteEquipamentoVisita(int cliente)
        {
            string query = @" Select	EMPRESA Empresa,
								CLIENTE Cliente,
								INTERESSE Interesse,
								INVESTIMENTO Investimento,
								EQUIPAMENTO Equipamento,
								MODELO Modelo,
								QTD_PRETENDIDA QtdPretendida
						FROM FAT_CLIENTE_INVESTIMENTO_EQUIP
						WHERE CLIENTE = :cliente
						and coalesce(CANCELADO, 'N') = 'N' ";

            var result = DbContext.ObterLista<EquipamentoClienteVisitaModel>(query, new { Cliente = cliente });

            return result;
        }
    }
}
