/*
 * Manages the rows of VEI_OPCIONAL_MODELO, which tie an optional (OPCIONAL) to a model for one
 * company, and answers queries that join those rows with vehicle sheets, bag, order and package
 * tables. Insert, update and delete run through DbContext.Execute and then write a change log
 * through FuncoesGerais, passing an action code ("I", "A", "E") and a key shaped as
 * empresa-modelo-opcional. Update and delete first read the current row with the single-row lookup
 * so the log gets the before image. Duplication reuses that lookup and the insert, so every copied
 * row is logged as well. The selector methods build SQL text, load it into a SelRegistro or
 * SelRegistroListaFixa with key column, separators and preselected keys, and return the configured
 * object.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;



namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Holds no per-call state; the only instance state is the two helper objects below, created
    /// once per instance and shared by every method.
    /// </summary>
    public class VeiOpcionalModeloModulo : BaseModulo
    {
        /// <summary>
        /// Used only to write the change log after each insert, update and delete on
        /// VEI_OPCIONAL_MODELO.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Reads and rewrites the optionals recorded in the bag for a plate; used by
        /// SelTipoOpcionaisDisponiveis and AlterarOpcionais.
        /// </summary>
        private VeiBolsaOpcionalModulo veiBolsaOpcionalModulo = new VeiBolsaOpcionalModulo();

        /// <summary>
        /// Returns every row of one company, ordered by model and then optional; the column aliases
        /// are what map each column onto the model property of the same name.
        /// </summary>
        public List<VeiOpcionalModeloCompletoModel> ObterListaOpcionalModelo(int empresa)
        {
            string query = $@"SELECT 
						EMPRESA Empresa,
						MODELO Modelo,
						OPCIONAL Opcional,
						VAL_OPCIONAL ValOpcional,
						OPCIONAL_PUB OpcionalPub,
						VAL_WEB ValWeb,
						PRECO_INDEXADO PrecoIndexado,
						OPCIONAL_USADO OpcionalUsado,
						OPCIONAL_NOVO OpcionalNovo,
						OPCIONAL_FVA_VW OpcionalFvaVw
					FROM VEI_OPCIONAL_MODELO
						 WHERE EMPRESA = :empresa ORDER BY MODELO, OPCIONAL ";
            return DbContext.ObterLista<VeiOpcionalModeloCompletoModel>(query, new { empresa }, commandTimeout: null);
        }
        
        /// <summary>
        /// Looks a row up by its full key (company, model, optional); update, delete and duplicate
        /// call it to capture the current state, and DuplicaOpcionalModelo treats a null result as
        /// a missing row.
        /// </summary>
        public VeiOpcionalModeloCompletoModel ObterRegistroVeiOpcionalModelo(int empresa, string modelo, int opcional)
        {
            string comandText = $@"SELECT 
						EMPRESA Empresa,
						MODELO Modelo,
						OPCIONAL Opcional,
						VAL_OPCIONAL ValOpcional,
						OPCIONAL_PUB OpcionalPub,
						VAL_WEB ValWeb,
						PRECO_INDEXADO PrecoIndexado,
						OPCIONAL_USADO OpcionalUsado,
						OPCIONAL_NOVO OpcionalNovo,
						OPCIONAL_FVA_VW OpcionalFvaVw
					FROM VEI_OPCIONAL_MODELO 
					WHERE 
						EMPRESA = :empresa
					AND MODELO = :modelo
					AND OPCIONAL = :opcional";

            return DbContext.Obter<VeiOpcionalModeloCompletoModel>(comandText, new { empresa, modelo, opcional });
        }
        
        /// <summary>
        /// Parameters are taken from the model's properties by name, so each :Name in the VALUES
        /// list must match a property of VeiOpcionalModeloCompletoModel.
        /// </summary>
        public void CriaOpcionalModelo(VeiOpcionalModeloCompletoModel model)
        {
            var query = $@"INSERT INTO VEI_OPCIONAL_MODELO (
					EMPRESA,
					MODELO,
					OPCIONAL,
					VAL_OPCIONAL,
					OPCIONAL_PUB,
					VAL_WEB,
					PRECO_INDEXADO,
					OPCIONAL_USADO,
					OPCIONAL_NOVO,
					OPCIONAL_FVA_VW)
					VALUES (
					:Empresa,
					:Modelo,
					:Opcional,
					:ValOpcional,
					:OpcionalPub,
					:ValWeb,
					:PrecoIndexado,
					:OpcionalUsado,
					:OpcionalNovo,
					:OpcionalFvaVw)";

            // The log below runs only after this call returns, so it is written only when the
            // insert did not throw; for company 1, model "ABC", optional 7 the log key is
            // "1-ABC-7".
            DbContext.Execute(query, model);

            // Gera Log de Alteração
            funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_OPCIONAL_MODELO", $"{model.Empresa}-{model.Modelo}-{model.Opcional}", model, model);
        }

        /// <summary>
        /// Updates the row found by its original model and optional, so those two key columns can
        /// be changed; the company appears in both SET and WHERE from the same value, so it can
        /// never move to another company.
        /// </summary>
        public void AlteraOpcionalModelo(VeiOpcionalModeloCompletoModel model, string modeloOriginal, int opcionalOriginal)
        {
            // Must run before the UPDATE: read afterwards it would return the new values, or
            // nothing at all when the key columns were changed.
            VeiOpcionalModeloCompletoModel oldModel = ObterRegistroVeiOpcionalModelo(model.Empresa, modeloOriginal, opcionalOriginal);

            string query = $@"UPDATE VEI_OPCIONAL_MODELO SET 
						EMPRESA = :Empresa,
						MODELO = :Modelo,
						OPCIONAL = :Opcional,
						VAL_OPCIONAL = :ValOpcional,
						OPCIONAL_PUB = :OpcionalPub,
						VAL_WEB = :ValWeb,
						PRECO_INDEXADO = :PrecoIndexado,
						OPCIONAL_USADO = :OpcionalUsado,
						OPCIONAL_NOVO = :OpcionalNovo,
						OPCIONAL_FVA_VW = :OpcionalFvaVw
					WHERE
						EMPRESA = :Empresa
					AND MODELO = :modeloOriginal
					AND OPCIONAL = :opcionalOriginal";

            // An anonymous object is needed because the statement also binds :modeloOriginal and
            // :opcionalOriginal, which are not properties of the model.
            DbContext.Execute(query, new
            {
                model.Empresa,
                model.Modelo,
                model.Opcional,
                model.ValOpcional,
                model.OpcionalPub,
                model.ValWeb,
                model.PrecoIndexado,
                model.OpcionalUsado,
                model.OpcionalNovo,
                model.OpcionalFvaVw,
                modeloOriginal,
                opcionalOriginal
            });

            // Gera Log de Alteração
            funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_OPCIONAL_MODELO", $"{model.Empresa}-{modeloOriginal}-{opcionalOriginal}", oldModel, model);
        }
        
        /// <summary>
        /// Reads the row before deleting it so the log can hold what was removed; the same object
        /// is passed as both the before and after image.
        /// </summary>
        public void ExcluiOpcionalModelo(int empresa, string modelo, int opcional)
        {
            VeiOpcionalModeloCompletoModel oldModel = ObterRegistroVeiOpcionalModelo(empresa, modelo, opcional);

            var comandText = $@"DELETE FROM VEI_OPCIONAL_MODELO WHERE EMPRESA = :empresa
					AND MODELO = :modelo
					AND OPCIONAL = :opcional";

            DbContext.Execute(comandText, new { empresa, modelo, opcional });

            // Gera Log de Alteração
            funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_OPCIONAL_MODELO", $"{empresa}-{modelo}-{opcional}", oldModel, oldModel);
        }


        /// <summary>
        /// Lists the optionals of the model registered on the vehicle sheet for this chassi;
        /// because the EXISTS filter keeps only optionals with an OFI_FICHA_OPCIONAL record for the
        /// chassi, every row returned has Marcado 'S'.
        /// </summary>
        public List<VeiOpcionaisVeiculo> DadosVeiculoOpcional(string chassi)
        {
            string query = $@"select VOM.EMPRESA as Empresa, VOM.MODELO as Modelo, VOM.OPCIONAL as Opcional, 
                    (select VO.DES_OPCIONAL from VEI_OPCIONAL VO 
                    where VOM.OPCIONAL = VO.OPCIONAL) Descricao, 
                case when (select OFO.CHASSI from OFI_FICHA_OPCIONAL OFO 
                           where OFO.EMPRESA = VOM.EMPRESA 
                             and OFO.MODELO = VOM.MODELO 
                             and OFO.OPCIONAL = VOM.OPCIONAL 
                             and OFO.CHASSI = :chassi)
             is null then 'N'
                 else 'S' end Marcado 
              from VEI_OPCIONAL_MODELO VOM 
               inner join OFI_FICHA_SEGUIMENTO OFS 
                       on (OFS.EMPRESA = VOM.EMPRESA 
                       and OFS.MODELO = VOM.MODELO) 
                 where OFS.CHASSI = :chassi 
                        AND EXISTS (select OFO.CHASSI from OFI_FICHA_OPCIONAL OFO 
                           where OFO.EMPRESA = VOM.EMPRESA 
                             and OFO.MODELO = VOM.MODELO 
                             and OFO.OPCIONAL = VOM.OPCIONAL 
                             and OFO.CHASSI = :chassi)
                     order by DESCRICAO ";
            return DbContext.ObterLista<VeiOpcionaisVeiculo>(query, new { chassi });
        }

        /// <summary>
        /// Same query without the EXISTS filter, so all optionals of the sheet's model come back,
        /// with Marcado 'S' where the chassi has that optional and 'N' otherwise.
        /// </summary>
        public SelRegistroListaFixa<VeiOpcionaisVeiculo> SelRegistroDadosVeiculoOpcional(SelecionaOpcionaisVeiculoSelRegistro pFiltro)
        {
            // The chassi is written into the SQL text with single quotes doubled, because the
            // query below runs with null parameters; a null chassi stays null and is interpolated
            // as an empty string.
            string chassi = pFiltro.Chassi?.Replace("'", "''");
            string query =
            $@"select VOM.EMPRESA as Empresa, VOM.MODELO as Modelo, VOM.OPCIONAL as Opcional, 
                    (select VO.DES_OPCIONAL from VEI_OPCIONAL VO 
                    where VOM.OPCIONAL = VO.OPCIONAL) Descricao, 
                case when (select OFO.CHASSI from OFI_FICHA_OPCIONAL OFO 
                           where OFO.EMPRESA = VOM.EMPRESA 
                             and OFO.MODELO = VOM.MODELO 
                             and OFO.OPCIONAL = VOM.OPCIONAL 
                             and OFO.CHASSI = '{chassi}' )
             is null then 'N'
                 else 'S' end Marcado 
              from VEI_OPCIONAL_MODELO VOM 
               inner join OFI_FICHA_SEGUIMENTO OFS 
                       on (OFS.EMPRESA = VOM.EMPRESA 
                       and OFS.MODELO = VOM.MODELO) 
                 where OFS.CHASSI = '{chassi}' 
                     order by DESCRICAO  ";

            // The key is the numeric Opcional column, records are separated by ";" and fields by
            // ",", and the filter's Selecionados list marks the preselected rows.
            SelRegistroListaFixa<VeiOpcionaisVeiculo> spSelRegistro = new SelRegistroListaFixa<VeiOpcionaisVeiculo>
            {
                fChaveTipoString = false,
                fCampoChave = "Opcional",
                fSeparadorCampo = ",",
                fSeparadorRegistro = ";",
                fCommandText = query,
                Colunas = new string[] { "Opcional", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            // Rows are fetched here directly from the selector's command text, then handed with
            // the allowed property names to SelRegistroDadosMocados, which builds the returned
            // list.
            List<VeiOpcionaisVeiculo> data = DbContext.ObterLista<VeiOpcionaisVeiculo>(spSelRegistro.fCommandText, null);

            List<string> propriedadesHabilitadas = new List<string>()
            {
               "Opcional","Descricao"
            };

            return spSelRegistro.SelRegistroDadosMocados(data, propriedadesHabilitadas, spSelRegistro);
        }
 
        /// <summary>
        /// Lists the company's models that do not yet have the given optional, i.e. the targets
        /// DuplicaOpcionalModelo can copy it to; company and optional are interpolated as plain
        /// numbers.
        /// </summary>
        public SelRegistro SelRegistroDuplicaOpcional(SelRegistroDuplicaOpcionalRequest pFiltro, bool multiplaEscolha = true) 
        {
            string comandText =
            $@"select MODELO, DES_MODELO from VEI_MODELO
                  where EMPRESA = {pFiltro.Empresa}
                    and MODELO not in (select OP.MODELO 
                                         from VEI_OPCIONAL_MODELO OP 
                                        where OP.EMPRESA = {pFiltro.Empresa}
                                          and OP.OPCIONAL = {pFiltro.Opcional})  ";

            // Key column "Código", numeric, fields separated by "." and records by ",";
            // multiplaEscolha lets the caller switch between single and multiple choice.
            SelRegistro spSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = comandText,
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            spSelRegistro.execute();

            return spSelRegistro;
        }

        /// <summary>
        /// Copies one optional's configuration, its content rows and its edition prices from the
        /// source model in the request to every selected model.
        /// </summary>
        public void DuplicaOpcionalModelo(DuplicaOpcionalModeloRequest request)
        {
            // Verifica se foram selecionados modelos para duplicar registros
            if (String.IsNullOrEmpty(request.Selecionados))
                throw new BeltaroException("Nenhuma informação selecionada!", null, 412);

            // The source row must already exist; its values, not the request's, are copied to each
            // target.
            VeiOpcionalModeloCompletoModel openModel = ObterRegistroVeiOpcionalModelo(request.Empresa, request.Modelo, request.Opcional);

            if (openModel == null) { throw new BeltaroException("Informação não encontrada, salve a informação na VEI_OPCIONAL_MODELO antes!", null, 412); }

            // The helper call builds the MODELO condition from the selected list; the request is
            // passed as the parameter object, so :Empresa comes from request.Empresa and only
            // models of that company that appear in the selection are returned.
            string comandText = $@"Select MODELO from VEI_MODELO 
                        where EMPRESA = :Empresa AND
                              {CNPUtils.AjustaInSelect("MODELO", request.Selecionados, "in", 995, true)} ";
            List<string> modelos = DbContext.ObterListaScalar<string>(comandText, request);


            // For each target model three statements run in order: the main row (logged by
            // CriaOpcionalModelo), then the content rows, then the edition rows.
            foreach (var modelo in modelos)
            {
                // Only the model differs from the source row; every value column is copied as is.
                CriaOpcionalModelo(new VeiOpcionalModeloCompletoModel
                {
                    Empresa = openModel.Empresa,
                    Modelo = modelo,
                    Opcional = openModel.Opcional,
                    OpcionalPub = openModel.OpcionalPub,
                    ValOpcional = openModel.ValOpcional,
                    ValWeb = openModel.ValWeb,
                    PrecoIndexado = openModel.PrecoIndexado,
                    OpcionalUsado = openModel.OpcionalUsado,
                    OpcionalNovo = openModel.OpcionalNovo,
                    OpcionalFvaVw = openModel.OpcionalFvaVw
                });

                // Copies every content row of the source model and optional, replacing only the
                // model with the target model.
                comandText = @"insert into vei_opcional_conteudo (EMPRESA, MODELO, OPCIONAL, CONTEUDO)
                            select EMPRESA, :novoModelo, OPCIONAL, CONTEUDO 
                                              from VEI_OPCIONAL_CONTEUDO 
                                             where EMPRESA = :Empresa
                                               and MODELO  = :Modelo
                                               and OPCIONAL = :Opcional ";
                DbContext.Execute(comandText, new
                {
                    novoModelo = modelo,
                    request.Empresa,
                    request.Modelo,
                    request.Opcional
                });

                // Edition prices are copied only for editions the target model also has in
                // VEI_MODELO_EDICAO; if the source has editions 1 and 2 and the target only 2,
                // only edition 2 is copied.
                comandText = @"insert into vei_opcional_modelo_edicao (EMPRESA, MODELO, OPCIONAL, ANO_MODELO, EDICAO, VAL_OPCIONAL) 
                                            select O.EMPRESA, :novoModelo,
                                                   O.OPCIONAL, O.ANO_MODELO, O.EDICAO, O.VAL_OPCIONAL 
                                              from VEI_OPCIONAL_MODELO_EDICAO O
                                             where O.EMPRESA = :Empresa
                                               and O.MODELO  = :Modelo
                                               and O.OPCIONAL = :Opcional
                                               and exists (select M.MODELO from VEI_MODELO_EDICAO M
                                                            where M.EMPRESA = O.EMPRESA
                                                              and M.MODELO  = :novoModelo
                                                              and M.EDICAO  = O.EDICAO)";

                DbContext.Execute(comandText, new
                {
                    novoModelo = modelo,
                    request.Empresa,
                    request.Modelo,
                    request.Opcional
                });
            }
        }

        /// <summary>
        /// Returns which inputs the screen should show; OpcionalVW is true only when the reseller's
        /// brand equals "VW" exactly, with case and spacing as written.
        /// </summary>
        public ObterInputVisiveisOpcionalModeloResult ObterInputVisiveisOpcionalModelo(int empresa, int revenda) 
        {
            ObterInputVisiveisOpcionalModeloResult result = new ObterInputVisiveisOpcionalModeloResult();
            // Loads the reseller for this company and reseller code to read its brand.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(empresa, revenda);
            string marca = gerRevendaModulo.Marca;

            result.OpcionalVW = marca == "VW";

            return result;
        }

        /// <summary>
        /// Lists the optionals of one company and model; the LEFT JOIN keeps optionals that have no
        /// VEI_OPCIONAL row, with a null DescricaoOpcional.
        /// </summary>
        public List<ConsultaVeiculoOpcionaisResponseFinal> ConsultaVeiculoOpcionaisDisponiveis(int Empresa, string Modelo)
        {
            var query = @" SELECT VEI_OPCIONAL_MODELO.OPCIONAL_PUB as CodOpcional, 
                                VEI_OPCIONAL.DES_OPCIONAL as DescricaoOpcional,
                                VEI_OPCIONAL_MODELO.OPCIONAL as Opcional
                            FROM VEI_OPCIONAL_MODELO
                            LEFT JOIN VEI_OPCIONAL on VEI_OPCIONAL_MODELO.OPCIONAL = VEI_OPCIONAL.OPCIONAL
                                     WHERE EMPRESA = :Empresa 
                                         AND MODELO = :Modelo ";
            return DbContext.ObterLista<ConsultaVeiculoOpcionaisResponseFinal>(query, new { Empresa, Modelo });
        }
        
        /// <summary>
        /// Selector over one model's optionals ordered by public code and description; the model is
        /// quoted with single quotes doubled, and selecionada supplies the preselected keys.
        /// </summary>
        public SelRegistro SelecionarOpcionais(VeiRequestOpcionais pFiltro, string selecionada) {
            var query = $@"select m.OPCIONAL_PUB,
                                        o.DES_OPCIONAL,
                                        m.OPCIONAL 
                             from VEI_OPCIONAL_MODELO m, VEI_OPCIONAL o
                            where m.EMPRESA  = {pFiltro.Empresa}
                              and m.MODELO   = '{pFiltro.Modelo?.Replace("'", "''")}'
                              and m.OPCIONAL = o.OPCIONAL
                              order by m.OPCIONAL_PUB, o.DES_OPCIONAL";

            var spSelRegistro = new SelRegistro
            {
                fMultiplaEscolha = true,
                fCommandText = query,
                fCampoChave = "Opcional",
                Colunas = new string[] { "Código", "Descrição", "Opcional" },
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Descrição",
                fSelecionados = selecionada
            };
            spSelRegistro.execute();

            return spSelRegistro;
        }
        
        /// <summary>
        /// Selector over one model's optionals in which the preselection comes from the bag for the
        /// plate, not from the filter.
        /// </summary>
        public SelRegistro SelTipoOpcionaisDisponiveis(SelRegistroVeiOpcionaisDisponiveis pFiltro, bool multiplaEscolha = true)
        {
            var spSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = "<|>",
                fSeparadorRegistro = "§",
                fCampoChave = "Cód.",
                Colunas = new string[] { "Cód.", "Opcional", "Descrição" },
                fCommandText = $@"SELECT VEI_OPCIONAL_MODELO.OPCIONAL as Opcional,
                                VEI_OPCIONAL_MODELO.OPCIONAL_PUB as CodOpcional, 
                                VEI_OPCIONAL.DES_OPCIONAL as DescricaoOpcional
                            FROM VEI_OPCIONAL_MODELO
                            LEFT JOIN VEI_OPCIONAL on VEI_OPCIONAL_MODELO.OPCIONAL = VEI_OPCIONAL.OPCIONAL
                                     WHERE EMPRESA = {pFiltro.Empresa} 
                                         AND MODELO = '{pFiltro.Modelo?.Replace("'", "''")}' ",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };


            // Collects the optional codes already recorded in the bag for this company, plate and
            // model.
            var Opcionais = veiBolsaOpcionalModulo.ConsultaVeiculoOpcionais(pFiltro.Empresa, pFiltro.Placa, pFiltro.Modelo)
                           .Select(m => m.Opcional)
                           .ToList();

            // Replaces the filter's Selecionados with the bag codes joined by "§", the same
            // separator as records; bag codes 3 and 8 become "3§8".
            spSelRegistro.fSelecionados = String.Join("§", Opcionais);

            spSelRegistro.execute();

            return spSelRegistro;
        }
        
        /// <summary>
        /// Replaces a plate's bag: all existing bag rows for the company and plate are deleted
        /// first, then one row is created per selected code.
        /// </summary>
        public string AlterarOpcionais(SelRegistroVeiOpcionaisDisponiveis model)
        {
            // The delete runs before the empty check, so an empty selection still clears the
            // plate's bag before the exception is thrown.
            veiBolsaOpcionalModulo.ExcluiRegistrosVeiBolsaOpcionalSelecionador(model.Empresa, model.Placa);

            if (String.IsNullOrEmpty(model.Selecionados))
            {
                throw new BeltaroException("Nenhuma informação selecionada!", null, 412);
            }

            // Splits on "§", the record separator used by SelTipoOpcionaisDisponiveis; "3§8" gives
            // "3" and "8", each turned into an integer by ToInt.
            var Itens = model.Selecionados.Split(new string[] { "§" }, StringSplitOptions.None);

            foreach (var item in Itens)
            {
                veiBolsaOpcionalModulo.CriaRegistroVeiBolsaOpcional(new VeiBolsaOpcionalModel
                {
                    Empresa = model.Empresa,
                    Placa = model.Placa,
                    Modelo = model.Modelo,
                    Opcional = item.ToInt()
                });
            }

            if (Itens.Length > 0)
            {
                return " Opcionais alterados com sucesso!";
            }

            throw new BeltaroException("Nenhuma informação selecionada!", null, 412);
        }

        /// <summary>
        /// Returns the public codes from the given list that the vehicle sheet for this chassi and
        /// model actually has; the list is bound to the IN clause, and the optional transaction
        /// lets the query run inside the caller's transaction.
        /// </summary>
        public List<VeiOpcionalModeloModel> ObterOpcionaisVeiculoPorChassiModelo(string chassi, string modelo, List<string> opcionais, IDbTransaction transaction = null)
        {
            string query = $@" select m.opcional_pub Opcional_pub from 
                         ofi_ficha_opcional o, ofi_ficha_seguimento s, vei_opcional_modelo m
                         where o.CHASSI   = :chassi
                         and   o.MODELO   = :modelo
                         and   o.EMPRESA  = s.EMPRESA
                         and   o.CHASSI   = s.CHASSI
                         and   o.EMPRESA  = m.EMPRESA
                         and   o.MODELO   = m.MODELO
                         and   o.EMPRESA  = m.EMPRESA
                         and   o.OPCIONAL = m.OPCIONAL
                         and   m.opcional_pub in :opcionais";
            return DbContext.ObterLista<VeiOpcionalModeloModel>(query, new { chassi, modelo, opcionais }, transaction);
        }

        /// <summary>
        /// Returns every optional on the vehicle sheet for the chassi, with company, model, public
        /// code and description; the inner join to VEI_OPCIONAL drops optionals that have no
        /// description row.
        /// </summary>
        public List<VeiOpcionaisVeiculoSimplesModel> ObterOpcionaisVeiculoPorChassi(string chassi, IDbTransaction transaction = null)
        {
            string query = $@" SELECT M.EMPRESA Empresa,
                                 M.MODELO Modelo,
                                 M.OPCIONAL Opcional,
                                 M.OPCIONAL_PUB OpcionalPub,
                                 O.DES_OPCIONAL Descricao
                            FROM OFI_FICHA_OPCIONAL F,
                                 OFI_FICHA_SEGUIMENTO S,
                                 VEI_OPCIONAL_MODELO M,
                                 VEI_OPCIONAL O
                         WHERE F.CHASSI   = S.CHASSI
    					   AND F.EMPRESA  = M.EMPRESA 
                           AND F.MODELO   = M.MODELO 
                           AND F.OPCIONAL = M.OPCIONAL 
                           AND M.OPCIONAL = O.OPCIONAL 
                           AND F.EMPRESA  = S.EMPRESA 
                           AND F.CHASSI   = :chassi";
            return DbContext.ObterLista<VeiOpcionaisVeiculoSimplesModel>(query, new { chassi}, transaction);
        }

        /// <summary>
        /// Returns the model optionals that make up a package: package rows are limited to the
        /// company and package, then matched to model rows by model and optional.
        /// </summary>
        public List<VeiOpcionaisVeiculoSimplesModel> ObterOpcionaisVeiculoPorPacote(int empresa, string pacote, IDbTransaction transaction = null)
        {
            string query = @"SELECT M.EMPRESA Empresa,
                               M.MODELO Modelo,
                               M.OPCIONAL Opcional,
                               M.OPCIONAL_PUB OpcionalPub, 
                               O.DES_OPCIONAL Descricao
                          FROM VEI_OPCIONAL_MODELO M 
                         INNER JOIN VEI_OPCIONAL_PACOTE P ON (P.EMPRESA = :empresa AND P.PACOTE = :pacote) 
                         INNER JOIN VEI_OPCIONAL O ON (O.OPCIONAL = M.OPCIONAL) 
                         WHERE M.EMPRESA = :empresa 
                           AND M.MODELO = P.MODELO 
                           AND M.OPCIONAL = P.OPCIONAL";
            return DbContext.ObterLista<VeiOpcionaisVeiculoSimplesModel>(query, new { pacote, empresa }, transaction);
        }

        /// <summary>
        /// Returns the public codes from the given list that are recorded in the bag for this plate
        /// and model.
        /// </summary>
        public List<VeiOpcionalModeloModel> ObterOpcionaisVeiculoBolsaPorPlacaModelo(string placa, string modelo, int empresa,
            List<string> opcionais, IDbTransaction transaction = null)
        {
            string query = @"    select m.opcional_pub from vei_bolsa_opcional b, vei_opcional_modelo m
                            where b.EMPRESA  = :empresa
                            and   b.PLACA    = :placa
                            and   b.MODELO   = :modelo
                            and   b.MODELO   = m.MODELO
                            and   b.EMPRESA  = m.EMPRESA
                            and   b.OPCIONAL = m.OPCIONAL
                            and   m.opcional_pub in :opcionais";
            return DbContext.ObterLista<VeiOpcionalModeloModel>(query, new { empresa, placa, modelo, opcionais }, transaction);
        }

        /// <summary>
        /// Returns the public codes from the given list that are recorded on this order for the
        /// model.
        /// </summary>
        public List<VeiOpcionalModeloModel> ObterOpcionaisVeiculoPorPedidoModelo(int empresa, int pedido, string modelo, 
            List<string> opcionais, IDbTransaction transaction = null)
        {
            string query = @"    select m.opcional_pub from vei_pedido_opcional p, vei_opcional_modelo m
                            where p.EMPRESA  = :empresa
                            and   p.PEDIDO   = :pedido
                            and   p.MODELO   = :modelo
                            and   p.MODELO   = m.MODELO
                            and   p.EMPRESA  = m.EMPRESA
                            and   p.OPCIONAL = m.OPCIONAL
                            and   m.opcional_pub in :opcionais";
            return DbContext.ObterLista<VeiOpcionalModeloModel>(query, new { empresa, pedido, modelo, opcionais }, transaction);
        }

        /// <summary>
        /// Selector over the optionals of every model of one company; by default the key combines
        /// code and model, with "," between fields and "?" between records.
        /// </summary>
        public SelRegistro SelRegistroOpcionalVeiculoEmpresa(SelRegistroModeloRequest pFiltro, bool multiplaEscolha = false, int index = 0)
        {
            var comandText =
                $@"select m.OPCIONAL_PUB OpcionalPub, 
                               o.DES_OPCIONAL DesOpcional, 
                               m.MODELO Modelo
                        from vei_opcional_modelo m, vei_opcional o 
                        where m.EMPRESA = {pFiltro.Empresa}
                        and m.OPCIONAL = o.OPCIONAL ";

            SelRegistro spSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código;Modelo.",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ",",
                fSeparadorRegistro = "?",
                fCommandText = comandText,
                Colunas = new string[] { "Código", "Descrição", "Modelo" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };
            // Index 1 switches to a key of the code alone, with "-" between fields and ", "
            // between records; any other index keeps the defaults above.
            if (index == 1)
            {
                spSelRegistro.fCampoChave = "Código";
                spSelRegistro.fSeparadorCampo = "-";
                spSelRegistro.fSeparadorRegistro = ", ";
            }
            spSelRegistro.execute();

            return spSelRegistro;
        }

        /// <summary>
        /// Selector over one model's optionals ordered by public code; the key column "Código" is
        /// the third column, the internal optional, while the first shows the factory code.
        /// </summary>
        public SelRegistro SelRegistroOpcionaisModelo (SelRegistroOpcionaisModelo pFiltro, bool multiplaEscolha = true) 
        {

            var query = $@"SELECT 
                         VEI_OPCIONAL_MODELO.OPCIONAL_PUB as OpcionalPub, 
                         VEI_OPCIONAL.DES_OPCIONAL as DesOpcional,
                         VEI_OPCIONAL_MODELO.OPCIONAL as Opcional
                         FROM VEI_OPCIONAL_MODELO
                         LEFT JOIN VEI_OPCIONAL on VEI_OPCIONAL_MODELO.OPCIONAL = VEI_OPCIONAL.OPCIONAL
                         WHERE EMPRESA = {pFiltro.Empresa}
                           AND MODELO = '{pFiltro.Modelo?.Replace("'", "''")}'
	                     ORDER BY VEI_OPCIONAL_MODELO.OPCIONAL_PUB";
            SelRegistro spSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código",
                fCampoDescricao = "",
                fSeparadorCampo = "?",
                fSeparadorRegistro = ";",
                fCommandText = query,
                Colunas = new string[] { "Cód.Fábrica", "Descrição", "Código" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
            };
            spSelRegistro.execute();
            return spSelRegistro;
        }


        /// <summary>
        /// Returns only the public codes of the optionals on the sheet for this chassi; the sheet
        /// is matched by chassi alone, not by company.
        /// </summary>
        public List<string> ObterListaOpcionalPub(String pChassi)
        {
            string query = @"Select VOM.OPCIONAL_PUB
                            From VEI_OPCIONAL_MODELO VOM
                                inner join OFI_FICHA_OPCIONAL OFO on
                                    (VOM.EMPRESA = OFO.EMPRESA 
                                        and VOM.MODELO = OFO.MODELO 
                                        and VOM.OPCIONAL = OFO.OPCIONAL)
                                inner join OFI_FICHA_SEGUIMENTO OFS on
                                    (OFO.CHASSI = OFS.CHASSI)
                            Where OFS.CHASSI = :Chassi";
            return DbContext.ObterListaScalar<string>(query, new { Chassi = pChassi });
        }
        
        /// <summary>
        /// Returns the optionals of the vehicle sheet for the chassi with the price to use on
        /// vehicle output.
        /// </summary>
        public List<VeiOpcionalModeloCompletoModel> RetornaOpcionaisSaidaVeiculos(string chassi)
        {
            // The price is taken from the sheet first, then from the edition row for the vehicle's
            // model year and edition, then from the model default; with a null sheet value, 1500
            // on the edition and 1200 on the model, the result is 1500.
            string query = @" select m.OPCIONAL_PUB OpcionalPub, 
					coalesce(f.VAL_OPCIONAL, e.VAL_OPCIONAL, m.VAL_OPCIONAL) ValOpcional,
                          o.DES_OPCIONAL DesOpcional, 
						  o.OPCIONAL Opcional
                     from ofi_ficha_opcional f
                    inner join ofi_ficha_seguimento s
                      on (s.CHASSI = f.CHASSI)
                    inner join vei_opcional_modelo m
                      on (m.EMPRESA  = f.EMPRESA and
                          m.MODELO   = f.MODELO  and
                          m.OPCIONAL = f.OPCIONAL)
                    inner join vei_opcional o
                      on (o.OPCIONAL = m.OPCIONAL)
                    left outer join vei_opcional_modelo_edicao e
                      on (e.EMPRESA  = f.EMPRESA  and
                          e.MODELO   = f.MODELO   and
                          e.OPCIONAL = f.OPCIONAL and
                          e.ANO_MODELO = s.ANO_MODELO and
                          e.EDICAO   = s.EDICAO)
                    where f.EMPRESA  = s.EMPRESA 
                      and f.CHASSI   =  :chassi ";

			return DbContext.ObterLista<VeiOpcionalModeloCompletoModel>(query, new { chassi }, transaction: null);
        }
    }
}
