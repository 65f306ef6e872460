using System;
using System.Data;
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.VW.Modulo.Cadastros
{
    /// <summary>
    /// Classe de regras de negócios da entidade VWB_CK5_AUTOSERVICE.
    /// Tabela que otem todos os valores do cabeçalho do CK5 Autoservice, Como o tempo remunerado do gerente, consultor, etc..."
    /// </summary>
    public class VwbCk5AutoserviceModulo : BaseModulo
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        public VwbCk5AutoserviceModulo() : this(null)
        {
        }

        /// <summary>
        /// Construtor utilizado apenas quando é necessario que a classe trabalhe com a mesma conexao do dbContext que esta sendo enviado
        /// </summary>
        /// <param name="dbContext"></param>
        public VwbCk5AutoserviceModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Retorna apenas um registro VwbCk5AutoserviceModel para uso das classes da camada de negócio
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        public VwbCk5AutoserviceModel ObterRegistroVwbCk5Autoservice(VwbCk5AutoserviceBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Empresa and Revenda together form the key, so there is one header row per company
            // and branch. Every alias must match a property of VwbCk5AutoserviceModel.
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						TEMPO_REMUNERADO TempoRemunerado,
						TEMPO_DISP_SERV_GERAIS_PROD TempoDispServGeraisProd,
						TEMPO_DISP_SERV_RAP_PROD TempoDispServRapProd,
						TEMPO_DISP_SERV_CAR_PROD_FUN TempoDispServCarProdFun,
						TEMPO_DISP_SERV_CAR_PROD_PIN TempoDispServCarProdPin,
						TAXA_DE_MAO_DE_OBRA_PUBLICO TaxaDeMaoDeObraPublico,
						SERVICOS_GERENTE ServicosGerente,
						SERVICOS_CHEFE_DE_OFICINA ServicosChefeDeOficina,
						SERVICOS_CONSULTOR_TECNICO ServicosConsultorTecnico,
						SERVICOS_APRENDIZ ServicosAprendiz,
						SERVICOS_SUPORTE ServicosSuporte,
						SERVICOS_GERAIS_PRODUTIVOS ServicosGeraisProdutivos,
						SERVICOS_RAPIDO_PRODUTIVOS ServicosRapidoProdutivos,
						SERVICOS_CAR_PROD_FUNILEIROS ServicosCarProdFunileiros,
						SERVICOS_CAR_PROD_PINTORES ServicosCarProdPintores,
						SERVICOS_LAVADORES_LUBRIF ServicosLavadoresLubrif,
						SERVICOS_TERCEIROS ServicosTerceiros,
						PECAS_GERENTE PecasGerente,
						PECAS_SUPORTE PecasSuporte,
						PECAS_BALCONISTA_VAREJO PecasBalconistaVarejo,
						PECAS_BALCONISTA_OFICINA PecasBalconistaOficina,
						PECAS_VENDEDOR_ATACADO PecasVendedorAtacado,
						PECAS_VENDEDOR_ACESSORIOS PecasVendedorAcessorios,
						LOCAIS_SERVICOS_GERAIS LocaisServicosGerais,
						LOCAIS_SERVICOS_RAPIDO LocaisServicosRapido,
						LOCAIS_SERVICOS_FUNILARIA LocaisServicosFunilaria,
						LOCAIS_SERVICOS_PINTURA LocaisServicosPintura,
						LOCAIS_LAVAGEM_LUBRIFICACAO LocaisLavagemLubrificacao,
						LOCAIS_TERCEIROS LocaisTerceiros
					FROM VWB_CK5_AUTOSERVICE 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda";

            // Only Empresa and Revenda are read from identificadorRegistro.
            return base.DbContext.Obter<VwbCk5AutoserviceModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Cria um registro VwbCk5AutoserviceModel. Caso haja necessidades de fazer "cargas" de dados nesta tabela.
        /// Procure por métodos nesta entidade que comecem com "CriaRegistro" ou por "InsertBatch..." , estes dois seguem a mesma ideia de carga de dados via parametros otimizados.
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="transaction"></param>
        public string CriaRegistroVwbCk5Autoservice(VwbCk5AutoserviceModel registro, IDbTransaction transaction = null)
        {
            // The column list and the VALUES list must stay in the same order and count. Adding a
            // field means changing both lists, the model, the SELECT and the UPDATE.
            string sql = @"INSERT INTO VWB_CK5_AUTOSERVICE (
					EMPRESA,
					REVENDA,
					TEMPO_REMUNERADO,
					TEMPO_DISP_SERV_GERAIS_PROD,
					TEMPO_DISP_SERV_RAP_PROD,
					TEMPO_DISP_SERV_CAR_PROD_FUN,
					TEMPO_DISP_SERV_CAR_PROD_PIN,
					TAXA_DE_MAO_DE_OBRA_PUBLICO,
					SERVICOS_GERENTE,
					SERVICOS_CHEFE_DE_OFICINA,
					SERVICOS_CONSULTOR_TECNICO,
					SERVICOS_APRENDIZ,
					SERVICOS_SUPORTE,
					SERVICOS_GERAIS_PRODUTIVOS,
					SERVICOS_RAPIDO_PRODUTIVOS,
					SERVICOS_CAR_PROD_FUNILEIROS,
					SERVICOS_CAR_PROD_PINTORES,
					SERVICOS_LAVADORES_LUBRIF,
					SERVICOS_TERCEIROS,
					PECAS_GERENTE,
					PECAS_SUPORTE,
					PECAS_BALCONISTA_VAREJO,
					PECAS_BALCONISTA_OFICINA,
					PECAS_VENDEDOR_ATACADO,
					PECAS_VENDEDOR_ACESSORIOS,
					LOCAIS_SERVICOS_GERAIS,
					LOCAIS_SERVICOS_RAPIDO,
					LOCAIS_SERVICOS_FUNILARIA,
					LOCAIS_SERVICOS_PINTURA,
					LOCAIS_LAVAGEM_LUBRIFICACAO,
					LOCAIS_TERCEIROS)
					VALUES (
					:Empresa,
					:Revenda,
					:TempoRemunerado,
					:TempoDispServGeraisProd,
					:TempoDispServRapProd,
					:TempoDispServCarProdFun,
					:TempoDispServCarProdPin,
					:TaxaDeMaoDeObraPublico,
					:ServicosGerente,
					:ServicosChefeDeOficina,
					:ServicosConsultorTecnico,
					:ServicosAprendiz,
					:ServicosSuporte,
					:ServicosGeraisProdutivos,
					:ServicosRapidoProdutivos,
					:ServicosCarProdFunileiros,
					:ServicosCarProdPintores,
					:ServicosLavadoresLubrif,
					:ServicosTerceiros,
					:PecasGerente,
					:PecasSuporte,
					:PecasBalconistaVarejo,
					:PecasBalconistaOficina,
					:PecasVendedorAtacado,
					:PecasVendedorAcessorios,
					:LocaisServicosGerais,
					:LocaisServicosRapido,
					:LocaisServicosFunilaria,
					:LocaisServicosPintura,
					:LocaisLavagemLubrificacao,
					:LocaisTerceiros)";

            // Zero rows affected raises an exception. A duplicate key or other database error
            // propagates unwrapped, since there is no catch here.
            var registroSalvo = base.DbContext.Execute(sql, registro, transaction);
            if (registroSalvo > 0)
                return "Registro gravado com sucesso";
            else
                throw new BeltaroException("Nenhum registro foi gravado");
        }

        /// <summary>
        /// Altera um registro VwbCk5AutoserviceModel. Lembre-se deve passar ao menos uma propriedade modificada registro para gerar o UPDATE.
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        public string AlteraRegistroVwbCk5Autoservice(VwbCk5AutoserviceModel registro, VwbCk5AutoserviceBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // EMPRESA and REVENDA are also in the SET clause, so an update can move the header to
            // another company or branch. The row is found by the original pair supplied through
            // the update model.
            string sql = @"UPDATE VWB_CK5_AUTOSERVICE SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TEMPO_REMUNERADO = :TempoRemunerado,
						TEMPO_DISP_SERV_GERAIS_PROD = :TempoDispServGeraisProd,
						TEMPO_DISP_SERV_RAP_PROD = :TempoDispServRapProd,
						TEMPO_DISP_SERV_CAR_PROD_FUN = :TempoDispServCarProdFun,
						TEMPO_DISP_SERV_CAR_PROD_PIN = :TempoDispServCarProdPin,
						TAXA_DE_MAO_DE_OBRA_PUBLICO = :TaxaDeMaoDeObraPublico,
						SERVICOS_GERENTE = :ServicosGerente,
						SERVICOS_CHEFE_DE_OFICINA = :ServicosChefeDeOficina,
						SERVICOS_CONSULTOR_TECNICO = :ServicosConsultorTecnico,
						SERVICOS_APRENDIZ = :ServicosAprendiz,
						SERVICOS_SUPORTE = :ServicosSuporte,
						SERVICOS_GERAIS_PRODUTIVOS = :ServicosGeraisProdutivos,
						SERVICOS_RAPIDO_PRODUTIVOS = :ServicosRapidoProdutivos,
						SERVICOS_CAR_PROD_FUNILEIROS = :ServicosCarProdFunileiros,
						SERVICOS_CAR_PROD_PINTORES = :ServicosCarProdPintores,
						SERVICOS_LAVADORES_LUBRIF = :ServicosLavadoresLubrif,
						SERVICOS_TERCEIROS = :ServicosTerceiros,
						PECAS_GERENTE = :PecasGerente,
						PECAS_SUPORTE = :PecasSuporte,
						PECAS_BALCONISTA_VAREJO = :PecasBalconistaVarejo,
						PECAS_BALCONISTA_OFICINA = :PecasBalconistaOficina,
						PECAS_VENDEDOR_ATACADO = :PecasVendedorAtacado,
						PECAS_VENDEDOR_ACESSORIOS = :PecasVendedorAcessorios,
						LOCAIS_SERVICOS_GERAIS = :LocaisServicosGerais,
						LOCAIS_SERVICOS_RAPIDO = :LocaisServicosRapido,
						LOCAIS_SERVICOS_FUNILARIA = :LocaisServicosFunilaria,
						LOCAIS_SERVICOS_PINTURA = :LocaisServicosPintura,
						LOCAIS_LAVAGEM_LUBRIFICACAO = :LocaisLavagemLubrificacao,
						LOCAIS_TERCEIROS = :LocaisTerceiros
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";

            try
            {
                // The update model supplies OriginalEmpresa and OriginalRevenda from
                // identificadorRegistro, alongside the new values from registro. Every column is
                // overwritten, so fields left unset in registro are written as their default
                // values.
                var registroSalvo = DbContext.Execute(sql, new VwbCk5AutoserviceUpdateModel(registro, identificadorRegistro), transaction);
                if (registroSalvo > 0)
                    return "Registro atualizado com sucesso";
                else
                    throw new BeltaroException("Nenhum registro foi atualizado");
            }
            catch (Exception ex)
            {
                // The full exception text is appended to the message, and ex.Message is passed as
                // a separate argument.
                throw new BeltaroException(ex, "Erro ao atualizar registro na tabela 'VWB_CK5_AUTOSERVICE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
            }
        }

        /// <summary>
        /// Método para excluir registro(s) na tabela 'VWB_CK5_AUTOSERVICE'
        /// <para> Caso haja "filhos" atrelados a este registro pai, deve-se excluir/desvincular os registros filhos antes de excluir este registro</para>
        /// Caso haja necessidade de desativar alguma chave dessa tabela, recomenda-se que a chave PROPRIO seja setada como N, no lugar de excluir via exclusão física do banco de dados.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="transaction"></param>
        public string ExcluiRegistroVwbCk5Autoservice(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Both key parts are required, so at most one header is removed per call.
            string sql = @"DELETE FROM VWB_CK5_AUTOSERVICE WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda";

            try
            {
                // A model with only the two keys set serves as the parameter object. Its other
                // properties are not referenced by the DELETE.
                int registrosExcluidos = DbContext.Execute(sql, new VwbCk5AutoserviceModel() { Empresa = empresa, Revenda = revenda }, transaction);
                // A count above zero returns a message such as "1 registro(s) excluído(s) com
                // sucesso". Zero rows raises an exception, which the catch below rewraps.
                if (registrosExcluidos > 0)
                    return registrosExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, "Erro ao excluir registro na tabela 'VWB_CK5_AUTOSERVICE'." + ex.ToString(), ex.Message);
            }
        }


    }
}
