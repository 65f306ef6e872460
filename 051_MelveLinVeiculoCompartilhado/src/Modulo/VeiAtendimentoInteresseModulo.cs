/*
 * Builds pick-list descriptors and runs the database work for CAC_INTERESSE rows tied to contacts
 * in CAC_CONTATO. Each static factory in the first class returns a SelRegistro holding one lookup
 * query, its display columns and its key layout, filtered by the empresa and revenda set on the
 * filter object. The second class inserts, updates and deletes interest rows and keeps the
 * contact's DEPARTAMENTO in step. It also reads a client's vehicles and interests. Insert and
 * update first resolve the department, normalise VeiNovoUsado when ObterMarca returns "VW", and
 * validate through AgendaInteresseModulo before writing.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Filter object passed to every factory below. Selecionados comes from the base type and is
    /// handed on unchanged as fSelecionados. Every descriptor is built with fIndice 0 and
    /// fMultiplaEscolha false.
    /// </summary>
    public class VeiAtendiSelRegistroInteresseModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Interpolated straight into the WHERE clause of every query here except the brand and
        /// fuel lists, which are not scoped by it.
        /// </summary>
        public int empresa { get; set; }
        /// <summary>
        /// Read only by the department list, which is the one query filtered on both empresa and
        /// revenda.
        /// </summary>
        public int revenda { get; set; }
        /// <summary>
        /// Only one column is selected, and that same description column is the whole key, so the
        /// chosen value is the text itself rather than a code.
        /// </summary>
        public static SelRegistro SelRegistroFormaContato(VeiAtendiSelRegistroInteresseModulo pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Descrição",
                fCommandText = $"select DES_FORMA_CONTATO from CAC_FORMA_CONTATO Where EMPRESA = {pFiltro.empresa}",
                Colunas = new string[] { "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }

        public static SelRegistro SelRegistroOrigemTrafego(VeiAtendiSelRegistroInteresseModulo pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Descrição",
                fCommandText = $"select DES_ORIGEM_TRAFEGO from CAC_ORIGEM_TRAFEGO WHERE EMPRESA = {pFiltro.empresa}",
                Colunas = new string[] { "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }

        /// <summary>
        /// The brand list has no empresa filter. fCampoChave names two key columns separated by ';'
        /// in the same order as Colunas, with "." and "," given as field and record separators.
        /// </summary>
        public static SelRegistro SelRegistroVeiculoMarca(VeiAtendiSelRegistroInteresseModulo pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = @" select MARCA, NOME_MARCA from GER_MARCA",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }

        /// <summary>
        /// marca is embedded as a quoted SQL literal. Replace doubles each single quote, so D'X
        /// becomes 'D''X' and stays one literal. The left outer join keeps families that have no
        /// group, leaving Grupo null, and rows are ordered by family description.
        /// </summary>
        public static SelRegistro SelRegistroVeiculoFamilia(VeiAtendiSelRegistroInteresseModulo pFiltro, string marca)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Código;Descrição;Grupo",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $@"Select VFA.FAMILIA, VFA.DES_FAMILIA, VFG.DES_FAMILIA_GRUPO 
                                                        from VEI_FAMILIA VFA left outer join VEI_FAMILIA_GRUPO VFG on (VFG.EMPRESA = VFA.EMPRESA 
                                                        and VFG.FAMILIA_GRUPO = VFA.FAMILIA_GRUPO) where VFA.EMPRESA = {pFiltro.empresa} 
                                                        and VFA.MARCA = '{marca?.Replace("'", "''")}' order by VFA.DES_FAMILIA",
                Colunas = new string[] { "Código", "Descrição", "Grupo" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }

        /// <summary>
        /// marca gets the same quote doubling, while familia is an int and goes in as is. A model
        /// is excluded when OCULTAR_REGISTRO holds anything but 'N'; a null flag counts as visible.
        /// The field separator here is " ; ", not the "." used by the other multi-column lists.
        /// </summary>
        public static SelRegistro SelRegistroVeiculoModelo(VeiAtendiSelRegistroInteresseModulo pFiltro, string marca, int familia)
        {

            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = " ; ",
                fSeparadorRegistro = ",",
                fCommandText = $@"select VM.MODELO, VM.DES_MODELO from VEI_MODELO VM, VEI_FAMILIA VF 
                                                    where VM.EMPRESA = VF.EMPRESA and VM.FAMILIA = VF.FAMILIA and VM.EMPRESA = {pFiltro.empresa} 
                                                    and (VM.OCULTAR_REGISTRO = 'N' or VM.OCULTAR_REGISTRO IS NULL) 
                                                    and VF.MARCA = '{marca?.Replace("'", "''")}' and VF.FAMILIA = {familia} ",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }

        /// <summary>
        /// No field or record separators are set for this two-column list, unlike the brand, family
        /// and model lists.
        /// </summary>
        public static SelRegistro SelRegistroDepartamento(VeiAtendiSelRegistroInteresseModulo pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Código;Descrição",
                fCommandText = $" select DEPARTAMENTO, NOME from GER_DEPARTAMENTO WHERE EMPRESA = {pFiltro.empresa} AND REVENDA = {pFiltro.revenda} ",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }
        /// <summary>
        /// Unlike SelRegistroVeiculoModelo, this lists every model of the empresa, with no brand,
        /// family or hidden-flag filter.
        /// </summary>
        public static SelRegistro SelRegistroVeiculoDoClienteModelo(VeiAtendiSelRegistroInteresseModulo pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $" select MODELO, DES_MODELO from VEI_MODELO WHERE EMPRESA={pFiltro.empresa} ",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }

        /// <summary>
        /// Colours are scoped by empresa only and come back in no SQL order.
        /// </summary>
        public static SelRegistro SelRegistroVeiculoDoClienteCor(VeiAtendiSelRegistroInteresseModulo pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $" select COR, DES_COR from VEI_COR WHERE EMPRESA = {pFiltro.empresa}",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }

        /// <summary>
        /// Not scoped by empresa. Apart from the family list, this is the only query here sorted in
        /// SQL.
        /// </summary>
        public static SelRegistro SelRegistroVeiculoDoClienteCombustivel(VeiAtendiSelRegistroInteresseModulo pFiltro)
        {
            return new SelRegistro
            {
                fChaveTipoString = true,
                fCampoChave = "Código;Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $" select COMBUSTIVEL, DES_COMBUSTIVEL from VEI_COMBUSTIVEL order by DES_COMBUSTIVEL",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };
        }


    }

    /// <summary>
    /// Writes and reads CAC_INTERESSE through the inherited DbContext. Each method creates the
    /// helper modules it needs instead of holding them as fields.
    /// </summary>
    public class VeiAtendimentoInteresseModulo : BaseModulo
    {

        public void InsertRegistroInteresse(VeiAtendimentoInteresseModel model)
        {
            FuncoesGerais fucUtil = new FuncoesGerais();

            var ctModuloBase = new CentralTelefonicaModulo();
            var ctModuloInteresse = new AgendaInteresseModulo();

            var RevendaModulo = new GerRevendaModulo();
            // Read before any transaction starts. It is both the fallback department and the value
            // compared later to decide whether the contact row is rewritten.
            int dep_contato = GetDepartamentoInteresse(model.Empresa, model.Revenda, model.Contato);
            // The number is taken before validation and before the transaction. If validation
            // throws, this method does not use the number.
            int novoInteresse = fucUtil.BuscaProximoNumero(1, 1, "CAC_INTERESSE", "INTERESSE", 1, "", 0);
            int departamento = dep_contato;

            // An explicit department wins. For example, with the contact in 3 and
            // model.Departamento 5, validation receives 5.
            if (model.Departamento != null)
                departamento = (int)model.Departamento;

            // Only when the revenda's brand is "VW": any flag other than 'U' becomes 'N', so 'X'
            // or '\0' turns into 'N'. For other brands the value is kept as given.
            if ((RevendaModulo.ObterMarca(model.Empresa, model.Revenda)) == "VW")
            {
                if (model.VeiNovoUsado != 'U')
                    model.VeiNovoUsado = 'N';
                else
                    model.VeiNovoUsado = 'U';
            }

            // The last argument is false here and true on the update path. Both checks run before
            // the transaction begins, so an exception from them leaves nothing to roll back.
            ctModuloInteresse.ValidaDadosInteresse(model.Empresa, model.Usuario, novoInteresse, departamento, model.VeiModeloNome,
                                                   model.VeiNovoUsado, model.VeiPrevisaoCompra, false);

            if (!ctModuloInteresse.ModeloExiste(model.Empresa, model.VeiModeloNome))
                throw new BeltaroException("O Modelo informado deve ser válido.", null, 412);

            // Statements that receive this transaction object join it. Commit and rollback are
            // later called on DbContext without it.
            var transaction = DbContext.BeginTrasaction();
            // DataRegistro is filled only when it is null; a date already supplied is kept.
            model.DataRegistro ??= DateTime.Now;

            #region INSERT CAC_INTERESSE
            try
            {
                // novoInteresse is interpolated. Every other value is bound by name from the
                // model, so each :Name placeholder must match a property of
                // VeiAtendimentoInteresseModel.
                string sqlInsert = $@"INSERT INTO CAC_INTERESSE
                      (INTERESSE, EMPRESA, REVENDA, CONTATO, MODELO, QTD_PRETENDIDA, POSSIBILIDADE_FECHAR, PRETENDIDO_NU,
                      DTA_FECHAMENTO, TIPO_MOEDA, COR, PLACA_VEI_INTERESSE, CATEGORIA_INTERESSE, COMBUSTIVEL, ANO)
                      VALUES({novoInteresse},:Empresa,:Revenda,:Contato,:VeiModeloNome,:VeiQtd,
                      :VeiPossibilidadeVenda,:VeiNovoUsado, :VeiPrevisaoCompra ,:VeiTipoMoeda, :Cor, :PlacaVeiInteresse, :CategoriaInteresse, :VeiCombustivel, :Ano)";

                DbContext.ExecuteCommand(sqlInsert, model, transaction);
                // Read inside the same transaction after the insert. It supplies the client id for
                // GravaContatoPV.
                int Cliente = DbContext.ExecuteScalar<int>($@"SELECT CLIENTE FROM CAC_CONTATO WHERE " +
                    $@"EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato", new { model.Empresa, model.Revenda, model.Contato }, transaction);

                // Runs only when product "CRP" is released for the empresa, and is called without
                // the transaction object.
                if (ChaveMelveLinModulo.ProdutoLiberado(model.Empresa, "CRP"))
                    new GravaContatoPosVenda().GravaContatoPV(model.Empresa, model.Revenda, Cliente, model.Contato, model.Usuario, "T");

                // ctModuloBase is a new instance created in this method. AtualizaContato runs only
                // when its IDChamada is non-empty.
                if (!string.IsNullOrEmpty(ctModuloBase.IDChamada))
                {
                    ctModuloBase.AtualizaContato(model.Contato, "", "");
                }

                // The contact's department is rewritten only when a department was supplied, the
                // contact already had one above zero, and the two differ. Contact 3 with model 5
                // is updated to 5; contact 0 with model 5 is left alone.
                if (model.Departamento != null && dep_contato > 0)
                    if (model.Departamento != dep_contato)
                    {
                        string sqlUpdateContato = @"UPDATE CAC_CONTATO SET DEPARTAMENTO = :Departamento
                                                         WHERE EMPRESA = :Empresa
                                                           AND REVENDA = :Revenda
                                                           AND CONTATO = :Contato";

                        DbContext.Execute(sqlUpdateContato, new { model.Departamento, model.Empresa, model.Revenda, model.Contato }, transaction);
                    }

                // Reached only after every statement above has succeeded.
                DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including the client lookup or the contact update,
                // is rolled back. It is then rethrown with status 500, wrapping the original
                // exception and message.
                DbContext.RollbackTransaction();

                throw new BeltaroException(ex, "Erro ao inserir interesse", ex.Message, new System.Diagnostics.StackTrace(true), 500);
            }
            #endregion

        }

        /// <summary>
        /// Looks up the contact by its three-part key. The anonymous object's property names match
        /// the :empresa, :revenda and :contato placeholders. Insert and update both use it as the
        /// fallback department, and it runs outside any transaction.
        /// </summary>
        public int GetDepartamentoInteresse(int empresa, int revenda, long contato)
        {

            string sqlScalar = @"SELECT DEPARTAMENTO 
                                  FROM CAC_CONTATO 
                                 WHERE EMPRESA = :empresa
                                   AND REVENDA = :revenda
                                   AND CONTATO = :contato";

            return DbContext.ExecuteScalar<int>(sqlScalar, new { empresa, revenda, contato });

        }

        /// <summary>
        /// No transaction here. The interest row and the contact row are written as two separate
        /// commands, in that order.
        /// </summary>
        public void UpdateRegistroInteresse(VeiAtendimentoInteresseModel model, int interesse)
        {
            var RevendaModulo = new GerRevendaModulo();

            int dep_contato = GetDepartamentoInteresse(model.Empresa, model.Revenda, model.Contato);
            int departamento;

            // Same precedence as the insert path: an explicit department overrides the contact's
            // current one.
            if (model.Departamento != null)
                departamento = (int)model.Departamento;
            else
                departamento = dep_contato;

            if ((RevendaModulo.ObterMarca(model.Empresa, model.Revenda)) == "VW")
            {
                if (model.VeiNovoUsado != 'U')
                    model.VeiNovoUsado = 'N';
                else
                    model.VeiNovoUsado = 'U';
            }

            var ctModuloInteresse = new AgendaInteresseModulo();
            // The last argument is true here, and the existing interesse number is passed for
            // validation.
            ctModuloInteresse.ValidaDadosInteresse(model.Empresa, model.Usuario, interesse, departamento, model.VeiModeloNome, model.VeiNovoUsado, model.VeiPrevisaoCompra, true);

            if (!ctModuloInteresse.ModeloExiste(model.Empresa, model.VeiModeloNome))
                throw new BeltaroException("O Modelo informado deve ser válido.", null, 412);

            // interesse is an int interpolated into the WHERE clause. EMPRESA, REVENDA and CONTATO
            // of the row are also overwritten from the model.
            string sqlUpdateInteresse = $@"UPDATE CAC_INTERESSE SET
                      EMPRESA=:Empresa, REVENDA=:Revenda, CONTATO=:Contato, MODELO=:VeiModeloNome, 
                      QTD_PRETENDIDA=:VeiQtd, POSSIBILIDADE_FECHAR=:VeiPossibilidadeVenda, PRETENDIDO_NU=:VeiNovoUsado,
                      DTA_FECHAMENTO=:VeiPrevisaoCompra, TIPO_MOEDA=:VeiTipoMoeda, COR = :Cor,
                      PLACA_VEI_INTERESSE = :PlacaVeiInteresse, CATEGORIA_INTERESSE = :CategoriaInteresse, COMBUSTIVEL = :VeiCombustivel, Ano = :Ano
                      WHERE INTERESSE = {interesse} ";

            DbContext.ExecuteCommand(sqlUpdateInteresse, model);

            // Unlike the insert path, this runs on every update. It binds model.Departamento as
            // given, not the resolved departamento, and makes no comparison with dep_contato.
            sqlUpdateInteresse = @"UPDATE CAC_CONTATO SET DEPARTAMENTO = :Departamento
                                     WHERE EMPRESA = :Empresa
                                       AND REVENDA = :Revenda
                                       AND CONTATO = :Contato";

            DbContext.Execute(sqlUpdateInteresse, new { model.Departamento, model.Empresa, model.Revenda, model.Contato });
        }

        /// <summary>
        /// Gathers vehicles for cliente from three UNION ALL branches: OFI_FICHA_SEGUIMENTO rows
        /// whose chassis has cliente as current owner ('S'), VEI_BOLSA_VEICULO by PROPRIETARIO, and
        /// VEI_AVALIACAO by CLIENTE. Cadastro tags each row with its source, and ficha rows carry a
        /// constant mileage of 0. Every branch inner-joins VEI_COR on empresa and colour, so a
        /// vehicle with no matching colour row is left out. Result column names come from the
        /// aliases in the first branch.
        /// </summary>
        public List<VeiAtendiRegIntVeiculosModel> GetVeiculoDoClienteBolsa(int cliente)
        {
            string queryList = $@"select F.MODELO as Modelo,
                                F.ANO_MODELO as AnoModelo, 
                                F.ANO_FABRICACAO as AnoFabricacao, 
                                F.COR as Cor, 
                                C.DES_COR as CorDesc, 
                                F.COMBUSTIVEL as Combustivel, 
                                F.PLACA as Placa, 
                                CAST('Ficha' AS VARCHAR2(10)) as Cadastro, 
                                cast(F.DTA_VENDA as DATETIME) as DataAquisicao, 
                                cast('0' as NUMERIC(7)) as Kilometragem
                                from OFI_FICHA_SEGUIMENTO F, 
                                OFI_FICHA_PROPRIETARIO P, 
                                VEI_COR C where F.CHASSI = 
                                P.CHASSI and 
                                P.CLIENTE = {cliente} and 
                                P.PROPRIETARIO_ATUAL = 'S' and 
                                F.EMPRESA = C.EMPRESA and F.COR = 
                                C.COR union all select B.MODELO, B.ANO_MODELO, 
                                B.ANO_FABRICACAO, B.COR, C.DES_COR, B.COMBUSTIVEL, 
                                B.PLACA, CAST('Bolsa' AS VARCHAR2(10)), 
                                cast(B.DTA_AQUISICAO as DATETIME) DTA_AQUISICAO, 
                                B.KILOMETRAGEM from VEI_BOLSA_VEICULO B, VEI_COR C 
                                where B.PROPRIETARIO = {cliente} and 
                                B.EMPRESA = C.EMPRESA and B.COR = 
                                C.COR union all select CAST(A.MODELO AS VARCHAR2(20)), 
                                A.ANO_MODELO, A.ANO_FABRICACAO, A.COR, C.DES_COR, 
                                A.COMBUSTIVEL, A.PLACA, CAST('Avaliação' AS VARCHAR2(10)),
                                 cast(A.DTA_AQUISICAO as DATETIME) DTA_AQUISICAO, 
                                A.KILOMETRAGEM from VEI_AVALIACAO A, VEI_COR C 
                                where A.CLIENTE = {cliente} and A.EMPRESA = 
                                C.EMPRESA and A.COR = C.COR  ";

            return DbContext.ObterLista<VeiAtendiRegIntVeiculosModel>(queryList);


        }

        /// <summary>
        /// Deletes inside a transaction. It commits and returns the success text only when at least
        /// one row was affected. With zero rows it rolls back and returns the "Nenhum" text without
        /// throwing. Any exception is rolled back and rethrown as 412 with a fixed message; the
        /// original exception is not attached.
        /// </summary>
        public string DeleteRegistroInteresse(int interesse)
        {
            var transaction = DbContext.BeginTrasaction();

            try
            {


                string sqlDelete = "DELETE FROM CAC_INTERESSE WHERE INTERESSE = :interesse ";

                if (DbContext.Execute(sqlDelete, new { interesse }, transaction) > 0)
                {
                    DbContext.CommitTransaction();
                    return "Registro excluído com sucesso";
                }

                DbContext.RollbackTransaction();
                return "Nenhum registro foi excluído";
            }
            catch
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Não foi possível excluir o registro, pois o mesmo é utilizado em outras tabelas do sistema.", null, 412);
            }


        }

        /// <summary>
        /// Lists interests of every contact whose CLIENTE equals Cliente, with no empresa or
        /// revenda filter. The correlated IN subquery matches the contact on all three key parts.
        /// Left joins keep an interest even when its model, family or contact row is missing,
        /// leaving those columns null. CASE maps POSSIBILIDADE_FECHAR 0 to 3 onto labels, and any
        /// other value gives a null label. Rows come with the highest INTERESSE first.
        /// </summary>
        public List<CacInteresseFaaModel> ObterDadosInteresseFaa(int Cliente)
        {
            string sqlQuery = $@" select INTE.INTERESSE as Interesse,
                                    INTE.EMPRESA as Empresa, 
                                    INTE.REVENDA as Revenda, 
                                    INTE.CONTATO as Contato, 
                                    INTE.MODELO as Modelo, 
                                    INTE.ANO as Ano, 
                                    FAM.MARCA as Marca, 
                                    FAM.DES_FAMILIA as DesFamilia, 
                                    INTE.POSSIBILIDADE_FECHAR as PossibilidadeFechar, 
                                    INTE.COMBUSTIVEL as Combustivel, 
                                    INTE.PRETENDIDO_NU as VeiNovoUsado, 
                                    MOD.DES_MODELO  as DesModelo,
                                    CASE INTE.POSSIBILIDADE_FECHAR
                                       WHEN 0 THEN 'Frio' 
                                       WHEN 1 THEN 'Morno' 
                                       WHEN 2 THEN 'Quente' 
                                       WHEN 3 THEN 'Super Quente'                               
                                    END DesPossibilidadeFechar,
									FAM.FAMILIA as Familia,
									CON.DEPARTAMENTO as Departamento,						
									INTE.COR as Cor,
									INTE.DTA_FECHAMENTO as DtaPrevisao
                            FROM CAC_INTERESSE INTE 
                                LEFT JOIN VEI_MODELO MOD ON(MOD.EMPRESA = INTE.EMPRESA AND MOD.MODELO = INTE.MODELO) 
                                LEFT JOIN VEI_FAMILIA FAM ON(FAM.EMPRESA = MOD.EMPRESA AND FAM.FAMILIA = MOD.FAMILIA) 
                                LEFT JOIN CAC_CONTATO CON ON(CON.EMPRESA =  INTE.EMPRESA and CON.CONTATO = INTE.CONTATO and CON.REVENDA = INTE.REVENDA)                      
                            WHERE INTE.CONTATO IN (SELECT CC.CONTATO FROM CAC_CONTATO CC 
                                                   WHERE CC.EMPRESA = INTE.EMPRESA AND CC.REVENDA = INTE.REVENDA 
					                               AND CC.CONTATO = INTE.CONTATO AND CC.CLIENTE = {Cliente}) 
                            ORDER BY INTE.INTERESSE DESC";

            return DbContext.ObterLista<CacInteresseFaaModel>(sqlQuery, true);

        }

    }

}
