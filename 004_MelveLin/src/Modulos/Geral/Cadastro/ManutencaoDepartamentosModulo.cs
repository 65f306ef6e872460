using System;
using System.Data;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.Geral;

namespace MelveLin.Modulos.Geral.Cadastro
{
    public class ManutencaoDepartamentosModulo : BuscaSelRegistro
    {
        public int empresa;
        public int revenda;
        FuncoesGerais funcoes = new FuncoesGerais();

        /// <summary>
        /// Metodo responsável por retornar um dataset com a lista Departamentos.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <returns>DataSet</returns>
        public DataSet GetDepartamentos(int empresa, int revenda)
        {
            return funcoes.BuscaParametros(new string[] {
                "EMPRESA", "REVENDA", "DEPARTAMENTO", "NOME", "IDENTIFICACAO", "COBRA_TAXA",
                "EXPEDICAO", "NOME_ABREV", "MODALIDADE", "INATIVO_CONSULTAS", "SETOR",
                "COD_ATIVIDADE_SERVICO", "CODIGO_CNAE", "DES_COD_ATIVIDADE", "DES_CODIGO_CNAE",
                "NFS_COD_TRIBUTACAO_MUNICIPIO", "NFE_ENVIA_PDF", "NAO_RETER_ISSQN",
                "TIPO_TRANSACAO", "COD_SERVICO_SPED", "DES_SERVICO_SPED" }, "GER_DEPARTAMENTO", new string[] {
                " EMPRESA =" + empresa.ToString() + " and REVENDA =" + revenda.ToString() + "order by DEPARTAMENTO" });
        }

        /// <summary>
        /// Metodo responsável por inserir um departamento na base de dados.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="departamento">Departamento</param>
        /// <param name="nome">Nome Completo</param>
        /// <param name="identificacao">Identificação</param>
        /// <param name="cobraTaxa">Cobra Taxa</param>
        /// <param name="expedicao">Expedição</param>
        /// <param name="nomeAbrev">Nome Abreviado</param>
        /// <param name="modalidade">Modalidade</param>
        /// <param name="inativoConsultas">Exibir Inativo</param>
        /// <param name="setor">Setor</param>
        /// <param name="codAtividadeServico">Cód. Atividade Srv.</param>
        /// <param name="codigoCNAE">Código CNAE</param>
        /// <param name="desCodAtividade">Des Cod. Atividade</param>
        /// <param name="desCodigoCNAE">Des Código CNAE</param>
        /// <param name="NFSCodTributacaoMunicipio">NFS Cod. Tributação Município</param>
        /// <param name="NFEEnviaPDF">NFE Envia PDF</param>
        /// <param name="naoReterISSQN">08 - Não Reter ISSQN</param>
        /// <param name="tipoTransacao">09 - Tipo Transação</param>
        /// <param name="codServicoSPED">10 - Cód Servico Sped</param>
        /// <param name="desServicoSPED">11 - Des Servico Sped</param>
        public void PostDepartamento(object empresa, object revenda, object departamento, object nome, object identificacao, object cobraTaxa, object expedicao, object nomeAbrev, object modalidade, object inativoConsultas, object setor, object codAtividadeServico, object codigoCNAE, object desCodAtividade, object desCodigoCNAE, object NFSCodTributacaoMunicipio, object NFEEnviaPDF, object naoReterISSQN, object tipoTransacao, object codServicoSPED, object desServicoSPED)
        {
            string sql = "insert into GER_DEPARTAMENTO (EMPRESA, REVENDA, DEPARTAMENTO, NOME," +
                "IDENTIFICACAO, COBRA_TAXA, EXPEDICAO, NOME_ABREV, MODALIDADE, INATIVO_CONSULTAS, SETOR," +
                "COD_ATIVIDADE_SERVICO, CODIGO_CNAE, DES_COD_ATIVIDADE, DES_CODIGO_CNAE, NFS_COD_TRIBUTACAO_MUNICIPIO," +
                "NFE_ENVIA_PDF, NAO_RETER_ISSQN, TIPO_TRANSACAO, COD_SERVICO_SPED, DES_SERVICO_SPED)" +
                " values (:empresa,:revenda,:departamento,:nome,:identificacao,:cobraTaxa,:expedicao,:nomeAbrev,:modalidade,:inativoConsultas,"
                + ":setor,:codAtividadeServico,:codigoCNAE,:desCodAtividade,:desCodigoCNAE,:NFSCodTributacaoMunicipio" +
                ",:NFEEnviaPDF,:naoReterISSQN,:tipoTransacao,:codServicoSPED,:desServicoSPED)";
            MelveLin.Utils.Conexao.GetInstance().GravaDefault(sql, new { empresa = GeralUtils.StringToValue(empresa), revenda = GeralUtils.StringToValue(revenda), departamento = GeralUtils.StringToValue(departamento), nome = GeralUtils.StringToValue(nome), identificacao = GeralUtils.StringToValue(identificacao), cobraTaxa = GeralUtils.StringToValue(cobraTaxa), expedicao = GeralUtils.StringToValue(expedicao), nomeAbrev = GeralUtils.StringToValue(nomeAbrev), modalidade = GeralUtils.StringToValue(modalidade), inativoConsultas = GeralUtils.StringToValue(inativoConsultas),
                setor = GeralUtils.StringToValue(setor), codAtividadeServico = GeralUtils.StringToValue(codAtividadeServico), codigoCNAE = GeralUtils.StringToValue(codigoCNAE), desCodAtividade = GeralUtils.StringToValue(desCodAtividade), desCodigoCNAE = GeralUtils.StringToValue(desCodigoCNAE), NFSCodTributacaoMunicipio = GeralUtils.StringToValue(NFSCodTributacaoMunicipio),
                NFEEnviaPDF = GeralUtils.StringToValue(NFEEnviaPDF), naoReterISSQN = GeralUtils.StringToValue(naoReterISSQN), tipoTransacao = GeralUtils.StringToValue(tipoTransacao), codServicoSPED = GeralUtils.StringToValue(codServicoSPED), desServicoSPED = GeralUtils.StringToValue(desServicoSPED) });
        }

        /// <summary>
        /// Metodo responsável por atualizar um departamento na base de dados.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="departamento">Departamento</param>
        /// <param name="nome">Nome Completo</param>
        /// <param name="identificacao">Identificação</param>
        /// <param name="cobraTaxa">Cobra Taxa</param>
        /// <param name="expedicao">Expedição</param>
        /// <param name="nomeAbrev">Nome Abreviado</param>
        /// <param name="modalidade">Modalidade</param>
        /// <param name="inativoConsultas">Exibir Inativo</param>
        /// <param name="setor">Setor</param>
        /// <param name="codAtividadeServico">Cód. Atividade Srv.</param>
        /// <param name="codigoCNAE">Código CNAE</param>
        /// <param name="desCodAtividade">Des Cod. Atividade</param>
        /// <param name="desCodigoCNAE">Des Código CNAE</param>
        /// <param name="NFSCodTributacaoMunicipio">NFS Cod. Tributação Município</param>
        /// <param name="NFEEnviaPDF">NFE Envia PDF</param>
        /// <param name="naoReterISSQN">08 - Não Reter ISSQN</param>
        /// <param name="tipoTransacao">09 - Tipo Transação</param>
        /// <param name="codServicoSPED">10 - Cód Servico Sped</param>
        /// <param name="desServicoSPED">11 - Des Servico Sped</param>
        public void PutDepartamento(object empresa, object revenda, object departamento, object nome, object identificacao, object cobraTaxa, object expedicao, object nomeAbrev, object modalidade, object inativoConsultas, object setor, object codAtividadeServico, object codigoCNAE, object desCodAtividade, object desCodigoCNAE, object NFSCodTributacaoMunicipio, object NFEEnviaPDF, object naoReterISSQN, object tipoTransacao, object codServicoSPED, object desServicoSPED)
        {
            string sql = "update GER_DEPARTAMENTO set NOME =:nome,IDENTIFICACAO =:identificacao,COBRA_TAXA =:cobraTaxa,EXPEDICAO =:expedicao,NOME_ABREV =:nomeAbrev,MODALIDADE =:modalidade,INATIVO_CONSULTAS =:inativoConsultas,SETOR =:setor,COD_ATIVIDADE_SERVICO =:codAtividadeServico,CODIGO_CNAE =:codigoCNAE,DES_COD_ATIVIDADE =:desCodAtividade,DES_CODIGO_CNAE =:desCodigoCNAE,NFS_COD_TRIBUTACAO_MUNICIPIO =:NFSCodTributacaoMunicipio,NFE_ENVIA_PDF =:NFEEnviaPDF,NAO_RETER_ISSQN =:naoReterISSQN,TIPO_TRANSACAO =:tipoTransacao,COD_SERVICO_SPED =:codServicoSPED,DES_SERVICO_SPED =:desServicoSPED where EMPRESA =:empresa and REVENDA =:revenda and DEPARTAMENTO =:departamento";
            // The values are bound in the order the statement names them.
            MelveLin.Utils.Conexao.GetInstance().GravaDefault(sql, new { nome = GeralUtils.StringToValue(nome), identificacao = GeralUtils.StringToValue(identificacao), cobraTaxa = GeralUtils.StringToValue(cobraTaxa), expedicao = GeralUtils.StringToValue(expedicao), nomeAbrev = GeralUtils.StringToValue(nomeAbrev), modalidade = GeralUtils.StringToValue(modalidade), inativoConsultas = GeralUtils.StringToValue(inativoConsultas), setor = GeralUtils.StringToValue(setor), codAtividadeServico = GeralUtils.StringToValue(codAtividadeServico), codigoCNAE = GeralUtils.StringToValue(codigoCNAE), desCodAtividade = GeralUtils.StringToValue(desCodAtividade), desCodigoCNAE = GeralUtils.StringToValue(desCodigoCNAE), NFSCodTributacaoMunicipio = GeralUtils.StringToValue(NFSCodTributacaoMunicipio), NFEEnviaPDF = GeralUtils.StringToValue(NFEEnviaPDF), naoReterISSQN = GeralUtils.StringToValue(naoReterISSQN), tipoTransacao = GeralUtils.StringToValue(tipoTransacao), codServicoSPED = GeralUtils.StringToValue(codServicoSPED), desServicoSPED = GeralUtils.StringToValue(desServicoSPED), empresa = GeralUtils.StringToValue(empresa), revenda = GeralUtils.StringToValue(revenda), departamento = GeralUtils.StringToValue(departamento) });
        }

        /// <summary>
        /// Metodo responsável por excluir um departamento da base de dados.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="departamento">Departamento</param>
        public void DeletaDepartamento(object empresa, object revenda, object departamento)
        {
            string sql = "delete from GER_DEPARTAMENTO where EMPRESA =" + empresa.ToString() + " and REVENDA =" + revenda.ToString() + " and DEPARTAMENTO =" + departamento.ToString();
            MelveLin.Utils.Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Metodo responsável por retornar o registro selecionado na tela de listagem.
        /// </summary>
        /// <param name="filtro">Filtro</param>
        /// <returns>Retorna um registro.</returns>
        public static SelRegistro SelRegistroBuscaDepartamento(ManutencaoDepartamentosModulo filtro)
        {
            SelRegistro retorno = new SelRegistro();
            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Código";
            retorno.fCommandText = String.Format(" SELECT " +
                                          "    DEPARTAMENTO, " +
                                          "    NOME" +
                                          " FROM" +
                                          "    GER_DEPARTAMENTO where empresa = {0} and revenda = {1} ", filtro.empresa, filtro.revenda);
            retorno.Colunas = new string[] { "Código", "Descrição" };
            retorno.fMultiplaEscolha = true;
            retorno.fSelecionados = filtro.Selecionados;

            return retorno;
        }
    }

}
