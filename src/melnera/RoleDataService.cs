/*
 * Holds the signed-in user's session state as a data service: user id, token, check code, login
 * data, student data, the course detail type and the report-menu flag. Most values are written
 * through Set methods and read through getters, while the course type and the report flag have
 * public setters. ProcedureCheckVersion sets canShowReport from the downloaded version file.
 */
using GameFramework.DataTable;
using GameFramework.Event;
using UnityEngine;

namespace melnera
{
    public class RoleDataService : IDataService
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        private int m_userId;

        /// <summary>
        /// 用户登陆后分配的token
        /// </summary>
        private string m_Token;

        /// <summary>验证码</summary>
        private string m_CheckCode;

        /// <summary>用户登陆信息</summary>
        private LoginData m_loginData;

        /// <summary>用户学生信息</summary>
        private StudentData m_studentData;

        /// <summary>
        /// 课程类型 判断是正常课程还是复习课程
        /// </summary>
        private CourseDetialType m_courseDetialType;

        /// <summary>是否显示报告菜单</summary>
        private bool m_CanShowReport;

        public int userId
        {
            get { return m_userId; }
            private set { m_userId = value; }
        }

        /// <summary>
        /// Token, CheckCode, loginData and studentData can be read anywhere but written only
        /// through their Set methods, because their property setters are private.
        /// </summary>
        public string Token
        {
            get { return m_Token; }
            private set { m_Token = value; }
        }

        public string CheckCode
        {
            get { return m_CheckCode; }
            private set { m_CheckCode = value; }
        }

        public LoginData loginData
        {
            get { return m_loginData; }
            private set { m_loginData = value; }
        }

        public StudentData studentData
        {
            get { return m_studentData; }
            private set { m_studentData = value; }
        }
        /// <summary>
        /// 设置登陆信息
        /// </summary>
        /// <param name="loginData"></param>
        public void SetLoginData(LoginData loginData)
        {
            m_loginData = loginData;
        }

        /// <summary>
        /// 设置学生信息
        /// </summary>
        /// <param name="studentData"></param>
        public void SetStudentData(StudentData studentData)
        {
            m_studentData = studentData;
        }

        /// <summary>
        /// 设置Token
        /// </summary>
        /// <param name="token"></param>
        public void SetToken(string token)
        {
            m_Token = token;
        }

        /// <summary>
        /// Unlike the login fields above, this has a public setter, so any caller may change it.
        /// </summary>
        public CourseDetialType courseDetialType
        {
            get { return m_courseDetialType; }
            set { m_courseDetialType = value; }
        }

        /// <summary>
        /// ProcedureCheckVersion sets this to whether the version file's VersionListLength equals
        /// 1.
        /// </summary>
        public bool canShowReport
        {
            get { return m_CanShowReport; }
            set { m_CanShowReport = value; }
        }

        public void SetCheckCode(string checkCode)
        {
            m_CheckCode = checkCode;
        }

        public void Shutdown()
        {
            
        }
    }
}
