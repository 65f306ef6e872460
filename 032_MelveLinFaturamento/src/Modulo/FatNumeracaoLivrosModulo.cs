/*
 * Reads and writes the FAT_NUMERACAO_LIVROS row for an empresa and revenda pair, a wide row of
 * number, FOLHA and date columns for many registers. GetFatNumeracaoLivros loads the whole row
 * through the aliased select. PostFatNumeracaoLivros normalizes the model's dates, inserts or
 * updates the row, and records the change through the shared FuncoesGerais instance.
 * VerificaDiarioEmitido throws when a movement date falls on or before the stored
 * DTA_LIVRO_DIARIO. DataDiario returns one of seven date columns picked by a letter code.
 * ObterCampo and GravarCampo read or write a single column named at run time, optionally inside a
 * caller's transaction, after ValidaCampo accepts the name.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

using MelveLin.DTO.Models.Cadastro;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// DbContext and ExisteRegistro come from BaseModulo; only GetFatNumeracaoLivros goes through
    /// Conexao.GetInstance() instead of DbContext.
    /// </summary>
    public class FatNumeracaoLivrosModulo : BaseModulo
    {
        /// <summary>
        /// Shared by GetPermissao488, GetFatNumeracaoLivrosResponse and PostFatNumeracaoLivros,
        /// both for the check on function 488 and for writing the change log.
        /// </summary>
        private readonly FuncoesGerais funcoes = new();

        /// <summary>
        /// Each column is aliased to a FatNumeracaoLivrosModel property name so the result lands on
        /// the model. A new column therefore needs an alias here, a column and parameter in both
        /// the insert and the update, and a model property. empresa and revenda are ints placed
        /// straight into the text, so they appear as plain digits.
        /// </summary>
        private string GetSelect(int empresa, int revenda)
        {
            return $@"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            REGISTRO_ENTRADAS as RegistroEntradas,
                            FOLHA_REGENTRADA as FolhaRegEntrada,
                            REGISTRO_SAIDAS as RegistroSaidas,
                            FOLHA_REGSAIDA as FolhaRegSaida,
                            REGISTRO_INVENTARIO as RegistroInventario,
                            FOLHA_REGINVENTARIO as FolhaRegInventario,
                            REGISTRO_ISSQN as RegistroISSQN,
                            FOLHA_ISSQN as FolhaISSQN,
                            CODIGO_EMITENTE as CodigoEmitente,
                            FOLHA_CODEMITENTE as FolhaCodEmitente,
                            DIARIO_CONTAS_RECEBER as DiarioContasReceber,
                            FOLHA_CTARECEBER as FolhaCtaReceber,
                            DTADIARIO_CONTAS_RECEBER as DtaDiarioContasReceber,
                            DIARIO_CONTAS_PAGAR as DiarioContasPagar,
                            FOLHA_CTAPAGAR as FolhaCtaPagar,
                            DTADIARIO_CONTAS_PAGAR as DtaDiarioContasPagar,
                            DIARIO_CHEQUE_PRE as DiarioChequePre,
                            FOLHA_DIARIO_CHEQUE as FolhaDiarioCheque,
                            DTADIARIO_CHEQUE_PRE as DtaDiarioChequePre,
                            REGISTRO_SERVICOS_PRESTADOS as RegistrosServicosPrestados,
                            FOLHA_REGSERVICOS as FolhaRegServicos,
                            REGISTRO_APURACAO_ICMS as RegistroApuracaoICMS,
                            FOLHA_REGAPURACAO_ICM as FolhaRegApuracaoICM,
                            REGISTRO_ENTSAI_VEICULOS as RegistroEntSaiVeiculos,
                            FOLHA_REGVEICULOS as FolhaRegVeiculos,
                            MAPA_APURACAO_ISSQN as MapaApuracaoISSQN,
                            FOLHA_MAPA_ISS as FolhaMapaISS,
                            MAPA_RESUMO_ECF as MapaResumoECF,
                            LIVRO_DIARIO as LivroDiario,
                            FOLHA_LIVDIARIO as FolhaLivDiario,
                            DTA_LIVRO_DIARIO as DtaLivroDiario,
                            BALANCO_PATRIMONIAL as BalancoPatrimonial,
                            FOLHA_BALPATRIMONIAL as FolhaBalPatrimonial,
                            BALANCETE_CTB as BalanceteCtb,
                            FOLHA_BALANCETECTB as FolhaBalanceteCtb,
                            LIVRO_REG_DUP as LivroRegDup,
                            PAG_REG_DUP as PagRegDup,
                            REGISTRO_APURACAO_IPI as RegistroApuracaoIPI,
                            FOLHA_REGAPURACAO_IPI as FolhaRegApuracaoIPI,
                            ANOMES_APURACAO_RESULTADO as ANomesApuracaoResultado,
                            DIARIO_ADIANTAMENTO as DiarioAdiantamento,
                            FOLHA_DIARIO_ADIANTAMENTO as FolhaDiarioAdiantamento,
                            DTADIARIO_ADIANTAMENTO as DtaDiarioAdiantamento,
                            DIARIO_CARTAO as DiarioCartao,
                            FOLHA_DIARIO_CARTAO as FolhaDiarioCartao,
                            DTADIARIO_CARTAO as DtaDiarioCartao,
                            LIVRO_LMP_P1 as LivroLmpP1,
                            FOLHA_LMP_P1 as FolhaLmpP1,
                            DTALIVRO_LMP_P1 as DtaLivroLmpP1,
                            LIVRO_LMP_P2 as LivroLmpP2,
                            FOLHA_LMP_P2 as FolhaLmpP2,
                            DTALIVRO_LMP_P2 as DtaLivroLmpP2,
                            LIVRO_LMP_P3 as LivroLmpP3,
                            FOLHA_LMP_P3 as FolhaLmpP3,
                            DTALIVRO_LMP_P3 as DtaLivroLmpP3,
                            LIVRO_FLUXO_CAIXA as LivroFluxoCaixa,
                            FOLHA_FLUXO_CAIXA as FolhaFluxoCaixa,
                            DTA_NOTADESPESA as DtaNotaDespesa,
                            REGINVENTARIO_CMC as RegInventarioCmc,
                            FOLHA_INVENTARIO_CMC as FolhaInventarioCmc,
                            FOLHA_REGDUPLICATA as FolhaRegDuplicata,
                            REGISTRO_DUPLICATAS as RegistroDuplicatas
                            from FAT_NUMERACAO_LIVROS where EMPRESA = {empresa} and REVENDA = {revenda}";
        }

        /// <summary>
        /// The optional transaction lets a caller run this check inside its own unit of work. The
        /// time of day on both sides is dropped by .Date, so only calendar days are compared.
        /// </summary>
        public void VerificaDiarioEmitido(int Empresa, int Revenda, DateTime DataMovimento, IDbTransaction transaction = null)
        {
            var sql = "SELECT DTA_LIVRO_DIARIO FROM FAT_NUMERACAO_LIVROS WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            // Null comes back when no row exists or the column is empty. The lifted <= comparison
            // with a null operand is false, so in both cases the method returns without throwing.
            var dataDiario = DbContext.ObterScalar<DateTime?>(sql, new { Empresa, Revenda }, transaction);

            // Diário definitivo
            if (DataMovimento.Date <= dataDiario?.Date)
            {
                // Raised with code 412. A movement dated the same day as the stored diary date
                // throws, because the comparison is inclusive; a movement one day later passes.
                throw new BeltaroException("Livro Diário definitivo já emitido para o período.", null, 412);
            }
        }

        /// <summary>
        /// Takes no transaction, so the read is not tied to any transaction a caller may hold.
        /// </summary>
        public FatNumeracaoLivrosModel GetFatNumeracaoLivros(int empresa, int revenda)
        {
            var select = GetSelect(empresa, revenda);
            return Conexao.GetInstance().Obter<FatNumeracaoLivrosModel>(select);
        }

        /// <summary>
        /// True when FuncoesGerais.PermissaoFuncao grants function 488 to the user.
        /// </summary>
        public bool GetPermissao488(int usuario)
        {
            return funcoes.PermissaoFuncao(usuario, 488);
        }

        /// <summary>
        /// BloqueiaAba488 is the negation of the same permission check GetPermissao488 makes. A
        /// user holding function 488 gets false, and one without it gets true.
        /// </summary>
        public FatNumeracaoLivrosModelResponse GetFatNumeracaoLivrosResponse(int empresa, int revenda, int usuario)
        {
            return new FatNumeracaoLivrosModelResponse
            {
                FatNumeracaoLivrosModel = GetFatNumeracaoLivros(empresa, revenda),
                BloqueiaAba488 = !funcoes.PermissaoFuncao(usuario, 488)
            };

        }

        /// <summary>
        /// Saves the model as the row for model.Empresa and model.Revenda, inserting when none
        /// exists and updating otherwise, then logs the change. The model itself is mutated, so the
        /// caller sees the normalized dates after the call.
        /// </summary>
        public void PostFatNumeracaoLivros(FatNumeracaoLivrosModel model)
        {

            // Each of the eleven nullable date properties below that has a value is replaced by
            // its PrimeiraHora() result before saving. Null ones stay null and are written as
            // null. A date property added later is not normalized unless a matching block is added
            // here.
            if (model.DtaDiarioContasReceber.HasValue)
            {
                model.DtaDiarioContasReceber = model.DtaDiarioContasReceber.Value.PrimeiraHora();
            }
            if (model.DtaDiarioContasPagar.HasValue)
            {
                model.DtaDiarioContasPagar = model.DtaDiarioContasPagar.Value.PrimeiraHora();
            }
            if (model.DtaDiarioChequePre.HasValue)
            {
                model.DtaDiarioChequePre = model.DtaDiarioChequePre.Value.PrimeiraHora();
            }
            if (model.DtaLivroDiario.HasValue)
            {
                model.DtaLivroDiario = model.DtaLivroDiario.Value.PrimeiraHora();
            }
            if (model.ANomesApuracaoResultado.HasValue)
            {
                model.ANomesApuracaoResultado = model.ANomesApuracaoResultado.Value.PrimeiraHora();
            }
            if (model.DtaDiarioAdiantamento.HasValue)
            {
                model.DtaDiarioAdiantamento = model.DtaDiarioAdiantamento.Value.PrimeiraHora();
            }
            if (model.DtaDiarioCartao.HasValue)
            {
                model.DtaDiarioCartao = model.DtaDiarioCartao.Value.PrimeiraHora();
            }
            if (model.DtaLivroLmpP1.HasValue)
            {
                model.DtaLivroLmpP1 = model.DtaLivroLmpP1.Value.PrimeiraHora();
            }
            if (model.DtaLivroLmpP2.HasValue)
            {
                model.DtaLivroLmpP2 = model.DtaLivroLmpP2.Value.PrimeiraHora();
            }
            if (model.DtaLivroLmpP3.HasValue)
            {
                model.DtaLivroLmpP3 = model.DtaLivroLmpP3.Value.PrimeiraHora();
            }
            if (model.DtaNotaDespesa.HasValue)
            {
                model.DtaNotaDespesa = model.DtaNotaDespesa.Value.PrimeiraHora();
            }

            // The existence test both picks insert or update and chooses the log operation, so it
            // must run before the write. Checked afterwards, it would always find the row.
            var jaExiste = ExisteRegistro("FAT_NUMERACAO_LIVROS", "EMPRESA = :Empresa and REVENDA = :Revenda", new { model.Empresa, model.Revenda });
            string sql;
            // Stays null on insert. On update it holds the row as it was before the write, for the
            // log.
            FatNumeracaoLivrosModel? antigo = null;

            if (!jaExiste)
            {
                // The column list and the parameter list must stay positionally aligned. Each
                // :Name is bound from the model property of the same name, including odd ones such
                // as RegistrosServicosPrestados and ANomesApuracaoResultado.
                sql = @"insert into FAT_NUMERACAO_LIVROS
                                 ( EMPRESA, REVENDA, REGISTRO_ENTRADAS, FOLHA_REGENTRADA, REGISTRO_SAIDAS, FOLHA_REGSAIDA, REGISTRO_INVENTARIO,
                                   FOLHA_REGINVENTARIO, REGISTRO_ISSQN, FOLHA_ISSQN, CODIGO_EMITENTE, FOLHA_CODEMITENTE, DIARIO_CONTAS_RECEBER,
                                   FOLHA_CTARECEBER, DTADIARIO_CONTAS_RECEBER, DIARIO_CONTAS_PAGAR, FOLHA_CTAPAGAR, DTADIARIO_CONTAS_PAGAR,
                                   DIARIO_CHEQUE_PRE, FOLHA_DIARIO_CHEQUE, DTADIARIO_CHEQUE_PRE, REGISTRO_SERVICOS_PRESTADOS, FOLHA_REGSERVICOS,
                                   REGISTRO_APURACAO_ICMS, FOLHA_REGAPURACAO_ICM, REGISTRO_ENTSAI_VEICULOS, FOLHA_REGVEICULOS, MAPA_APURACAO_ISSQN,
                                   FOLHA_MAPA_ISS, MAPA_RESUMO_ECF, LIVRO_DIARIO, FOLHA_LIVDIARIO, DTA_LIVRO_DIARIO, BALANCO_PATRIMONIAL,
                                   FOLHA_BALPATRIMONIAL, BALANCETE_CTB, FOLHA_BALANCETECTB, LIVRO_REG_DUP, PAG_REG_DUP, REGISTRO_APURACAO_IPI,
                                   FOLHA_REGAPURACAO_IPI, ANOMES_APURACAO_RESULTADO, DIARIO_ADIANTAMENTO, FOLHA_DIARIO_ADIANTAMENTO, DTADIARIO_ADIANTAMENTO,
                                   DIARIO_CARTAO, FOLHA_DIARIO_CARTAO, DTADIARIO_CARTAO, LIVRO_LMP_P1, FOLHA_LMP_P1, DTALIVRO_LMP_P1, LIVRO_LMP_P2,
                                   FOLHA_LMP_P2, DTALIVRO_LMP_P2, LIVRO_LMP_P3, FOLHA_LMP_P3, DTALIVRO_LMP_P3, LIVRO_FLUXO_CAIXA, FOLHA_FLUXO_CAIXA,
                                   DTA_NOTADESPESA, REGINVENTARIO_CMC, FOLHA_INVENTARIO_CMC, FOLHA_REGDUPLICATA, REGISTRO_DUPLICATAS)
                                values
                                 (:Empresa, :Revenda, :RegistroEntradas, :FolhaRegEntrada, :RegistroSaidas, :FolhaRegSaida, :RegistroInventario,
                                  :FolhaRegInventario, :RegistroISSQN, :FolhaISSQN, :CodigoEmitente, :FolhaCodEmitente, :DiarioContasReceber,
                                  :FolhaCtaReceber, :DtaDiarioContasReceber, :DiarioContasPagar, :FolhaCtaPagar, :DtaDiarioContasPagar, :DiarioChequePre,
                                  :FolhaDiarioCheque, :DtaDiarioChequePre, :RegistrosServicosPrestados, :FolhaRegServicos, :RegistroApuracaoICMS,
                                  :FolhaRegApuracaoICM, :RegistroEntSaiVeiculos, :FolhaRegVeiculos, :MapaApuracaoISSQN, :FolhaMapaISS, :MapaResumoECF,
                                  :LivroDiario, :FolhaLivDiario, :DtaLivroDiario, :BalancoPatrimonial, :FolhaBalPatrimonial, :BalanceteCtb,
                                  :FolhaBalanceteCtb, :LivroRegDup, :PagRegDup, :RegistroApuracaoIPI, :FolhaRegApuracaoIPI, :ANomesApuracaoResultado,
                                  :DiarioAdiantamento, :FolhaDiarioAdiantamento, :DtaDiarioAdiantamento, :DiarioCartao, :FolhaDiarioCartao,
                                  :DtaDiarioCartao, :LivroLmpP1, :FolhaLmpP1, :DtaLivroLmpP1, :LivroLmpP2, :FolhaLmpP2, :DtaLivroLmpP2, :LivroLmpP3,
                                  :FolhaLmpP3, :DtaLivroLmpP3, :LivroFluxoCaixa, :FolhaFluxoCaixa, :DtaNotaDespesa, :RegInventarioCmc, :FolhaInventarioCmc,
                                  :FolhaRegDuplicata, :RegistroDuplicatas)";

            }
            else
            {
                // Read before Execute so the log receives the previous values. Moved after the
                // update, it would log the new values as both old and new.
                antigo = GetFatNumeracaoLivros(model.Empresa, model.Revenda);

                // EMPRESA and REVENDA are left out of SET, so the key never changes on update. The
                // WHERE values are the model's ints written into the text, while every other value
                // is bound by name.
                sql = $@"update FAT_NUMERACAO_LIVROS
                                   set REGISTRO_ENTRADAS = :RegistroEntradas,
                                       FOLHA_REGENTRADA = :FolhaRegEntrada,
                                       REGISTRO_SAIDAS = :RegistroSaidas,
                                       FOLHA_REGSAIDA = :FolhaRegSaida,
                                       REGISTRO_INVENTARIO = :RegistroInventario,
                                       FOLHA_REGINVENTARIO = :FolhaRegInventario,
                                       REGISTRO_ISSQN = :RegistroISSQN,
                                       FOLHA_ISSQN = :FolhaISSQN,
                                       CODIGO_EMITENTE = :CodigoEmitente,
                                       FOLHA_CODEMITENTE = :FolhaCodEmitente,
                                       DIARIO_CONTAS_RECEBER = :DiarioContasReceber,
                                       FOLHA_CTARECEBER = :FolhaCtaReceber,
                                       DTADIARIO_CONTAS_RECEBER = :DtaDiarioContasReceber,
                                       DIARIO_CONTAS_PAGAR = :DiarioContasPagar,
                                       FOLHA_CTAPAGAR = :FolhaCtaPagar,
                                       DTADIARIO_CONTAS_PAGAR = :DtaDiarioContasPagar,
                                       DIARIO_CHEQUE_PRE = :DiarioChequePre,
                                       FOLHA_DIARIO_CHEQUE = :FolhaDiarioCheque,
                                       DTADIARIO_CHEQUE_PRE = :DtaDiarioChequePre,
                                       REGISTRO_SERVICOS_PRESTADOS = :RegistrosServicosPrestados,
                                       FOLHA_REGSERVICOS = :FolhaRegServicos,
                                       REGISTRO_APURACAO_ICMS = :RegistroApuracaoICMS,
                                       FOLHA_REGAPURACAO_ICM = :FolhaRegApuracaoICM,
                                       REGISTRO_ENTSAI_VEICULOS = :RegistroEntSaiVeiculos,
                                       FOLHA_REGVEICULOS = :FolhaRegVeiculos,
                                       MAPA_APURACAO_ISSQN = :MapaApuracaoISSQN,
                                       FOLHA_MAPA_ISS = :FolhaMapaISS,
                                       MAPA_RESUMO_ECF = :MapaResumoECF,
                                       LIVRO_DIARIO = :LivroDiario,
                                       FOLHA_LIVDIARIO = :FolhaLivDiario,
                                       DTA_LIVRO_DIARIO = :DtaLivroDiario,
                                       BALANCO_PATRIMONIAL = :BalancoPatrimonial,
                                       FOLHA_BALPATRIMONIAL = :FolhaBalPatrimonial,
                                       BALANCETE_CTB = :BalanceteCtb,
                                       FOLHA_BALANCETECTB = :FolhaBalanceteCtb,
                                       LIVRO_REG_DUP = :LivroRegDup,
                                       PAG_REG_DUP = :PagRegDup,
                                       REGISTRO_APURACAO_IPI = :RegistroApuracaoIPI,
                                       FOLHA_REGAPURACAO_IPI = :FolhaRegApuracaoIPI,
                                       ANOMES_APURACAO_RESULTADO = :ANomesApuracaoResultado,
                                       DIARIO_ADIANTAMENTO = :DiarioAdiantamento,
                                       FOLHA_DIARIO_ADIANTAMENTO = :FolhaDiarioAdiantamento,
                                       DTADIARIO_ADIANTAMENTO = :DtaDiarioAdiantamento,
                                       DIARIO_CARTAO = :DiarioCartao,
                                       FOLHA_DIARIO_CARTAO = :FolhaDiarioCartao,
                                       DTADIARIO_CARTAO = :DtaDiarioCartao,
                                       LIVRO_LMP_P1 = :LivroLmpP1,
                                       FOLHA_LMP_P1 = :FolhaLmpP1,
                                       DTALIVRO_LMP_P1 = :DtaLivroLmpP1,
                                       LIVRO_LMP_P2 = :LivroLmpP2,
                                       FOLHA_LMP_P2 = :FolhaLmpP2,
                                       DTALIVRO_LMP_P2 = :DtaLivroLmpP2,
                                       LIVRO_LMP_P3 = :LivroLmpP3,
                                       FOLHA_LMP_P3 = :FolhaLmpP3,
                                       DTALIVRO_LMP_P3 = :DtaLivroLmpP3,
                                       LIVRO_FLUXO_CAIXA = :LivroFluxoCaixa,
                                       FOLHA_FLUXO_CAIXA = :FolhaFluxoCaixa,
                                       DTA_NOTADESPESA = :DtaNotaDespesa,
                                       REGINVENTARIO_CMC = :RegInventarioCmc,
                                       FOLHA_INVENTARIO_CMC = :FolhaInventarioCmc,
                                       FOLHA_REGDUPLICATA = :FolhaRegDuplicata,
                                       REGISTRO_DUPLICATAS = :RegistroDuplicatas
                                 where EMPRESA = {model.Empresa}
                                   and REVENDA = {model.Revenda}";
            }

            // A single statement, insert or update, with its parameters bound from the model's
            // properties.
            DbContext.Execute(sql, model);

            funcoes.GravaLogAlteracao(
                model.Empresa,
                model.Revenda,
                jaExiste ? "A" : "I",
                "FAT_NUMERACAO_LIVROS",
                $"{model.Empresa}-{model.Revenda}",
                jaExiste ? antigo : model,
                model
            );
        }

        /// <summary>
        /// tipo picks the column: R maps to DTADIARIO_CONTAS_RECEBER, P to DTADIARIO_CONTAS_PAGAR,
        /// C to DTADIARIO_CHEQUE_PRE, D to DTA_LIVRO_DIARIO, T to DTADIARIO_CARTAO, A to
        /// DTADIARIO_ADIANTAMENTO and N to DTA_NOTADESPESA. The stored value is returned with its
        /// time of day, without the .Date trimming VerificaDiarioEmitido applies.
        /// </summary>
        public DateTime DataDiario(int empresa, int revenda, string tipo)
        {
            // Returned unchanged when no row exists, when the chosen column is null, or when tipo
            // matches no case. Callers therefore always get a DateTime, never null.
            var DataAux = new DateTime(1899, 12, 30);  // a DATA 0

            // The aliases match ConsultaDtaLivroDiario property names, several with a lower-case d
            // such as DtadiarioContasReceber, so a renamed alias stops that value from arriving.
            var sql = @"select DTA_LIVRO_DIARIO DtaLivroDiario,         
                               DTADIARIO_CONTAS_RECEBER DtadiarioContasReceber, 
                               DTADIARIO_CONTAS_PAGAR DtadiarioContasPagar,   
                               DTADIARIO_CHEQUE_PRE DtadiarioChequePre,     
                               DTADIARIO_CARTAO DtaDiarioCartao,         
                               DTADIARIO_ADIANTAMENTO DtadiarioAdiantamento,   
                               DTA_NOTADESPESA DtaNotadespesa
                          from FAT_NUMERACAO_LIVROS     
                          where EMPRESA = :empresa
                           and REVENDA = :revenda ";
            // Null when no row exists for the pair, in which case the switch is skipped.
            var consulta = DbContext.Obter<ConsultaDtaLivroDiario?>(sql, new { empresa, revenda });

            if (consulta is not null)
            {
                // The match is case-sensitive and has no default. For example, tipo "r" returns
                // the fallback even when the receivables date is set.
                switch (tipo)
                {
                    case "R":
                        {
                            if (consulta.DtadiarioContasReceber.HasValue)
                            {
                                DataAux = consulta.DtadiarioContasReceber.Value;
                            }
                            break;
                        }
                    case "P":
                        {
                            if (consulta.DtadiarioContasPagar.HasValue)
                            {
                                DataAux = consulta.DtadiarioContasPagar.Value;
                            }
                            break;
                        }
                    case "C":
                        {
                            if (consulta.DtadiarioChequePre.HasValue)
                            {
                                DataAux = consulta.DtadiarioChequePre.Value;
                            }
                            break;
                        }
                    case "D":
                        {
                            if (consulta.DtaLivroDiario.HasValue)
                            {
                                DataAux = consulta.DtaLivroDiario.Value;
                            }
                            break;
                        }
                    case "T":
                        {
                            if (consulta.DtaDiarioCartao.HasValue)
                            {
                                DataAux = consulta.DtaDiarioCartao.Value;
                            }
                            break;
                        }
                    case "A":
                        {
                            if (consulta.DtadiarioAdiantamento.HasValue)
                            {
                                DataAux = consulta.DtadiarioAdiantamento.Value;
                            }
                            break;
                        }
                    case "N":
                        {
                            if (consulta.DtaNotadespesa.HasValue)
                            {
                                DataAux = consulta.DtaNotadespesa.Value;
                            }
                            break;
                        }
                }
            }

            return DataAux;
        }
        /// <summary>
        /// The column name is checked by ValidaCampo and then placed in the SQL text, while the
        /// keys are bound as parameters. The optional transaction lets the read see uncommitted
        /// writes made in that transaction.
        /// </summary>
        public T ObterCampo<T>(int empresa, int revenda, string field, IDbTransaction? transaction = null)
        {
            string sql = $@"   SELECT
	                                    {ValidaCampo(field)}
                                    FROM
	                                    FAT_NUMERACAO_LIVROS
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda";
            return DbContext.ObterScalar<T>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }
        /// <summary>
        /// Only the column name is built into the text; the value goes in as :Value. The
        /// ExecuteScalar result is discarded. Being an UPDATE only, it changes nothing when no row
        /// exists for the pair.
        /// </summary>
        public void GravarCampo<T>(int empresa, int revenda, string field, T value, IDbTransaction? transaction = null)
        {
            string sql = $@"   UPDATE
	                                    FAT_NUMERACAO_LIVROS
                                    SET
	                                    {ValidaCampo(field)} = :Value
                                    WHERE
	                                    EMPRESA = :Empresa
	                                    AND REVENDA = :Revenda";
            DbContext.ExecuteScalar<T>(sql, new { Empresa = empresa, Revenda = revenda, Value = value }, transaction);
        }

        /// <summary>
        /// Accepts a name that starts with a letter or underscore followed by letters, digits or
        /// underscores. FOLHA_LIVDIARIO passes, while null, FOLHA LIVDIARIO or 1FOLHA throw
        /// ArgumentException before any SQL is built. Only the form is checked here, not whether
        /// FAT_NUMERACAO_LIVROS has such a column.
        /// </summary>
        private static string ValidaCampo(string field)
        {
            if (field == null || !Regex.IsMatch(field, @"^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                throw new ArgumentException("Campo inválido.", nameof(field));
            }
            return field;
        }
    }
}
