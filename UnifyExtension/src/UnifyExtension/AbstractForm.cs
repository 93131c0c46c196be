/*
 * Provides a base WinForms form for the application's other forms, giving them logging helpers and
 * a button-styling helper. Each logging helper forwards its arguments unchanged to the shared
 * static m_Logger. UpdateButtons sets a button's enabled state and recolours it to match. The
 * designer setup gives every derived form a white background and centres it on screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using UnifyUtility;
using UnifyUtility.Errors;
using UnifyUtility.Logging;


namespace UnifyExtension
{
    public class AbstractForm : Form
    {
        public const string KEY_SPLASH = "SPLASH";

        //---------------------------------
        // Fields
        //---------------------------------

        public static ILogger m_Logger = LogManager.GetLogger(CommonUtility.LoggerNameSystem);
        /// <summary>
        /// Static, so every form shares this logger; no helper in this class writes to it, so
        /// derived code must call it directly.
        /// </summary>
        public static ILogger m_todaysLogger = LogManager.GetLogger(CommonUtility.LoggerNameTodaysLog);

        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null unless derived
        /// designer code fills it.
        /// </summary>
        private System.ComponentModel.IContainer components;



        //---------------------------------
        // Constructor
        //---------------------------------

        public AbstractForm()
        {
            // Applies the white background, scaling and centred start position before any derived
            // constructor runs.
            InitializeComponent();
        }



        protected void LogErrorMessage(IWorkflowState state)
        {
            m_Logger.Error(state);
        }

        protected void LogErrorMessage(string format, params object[] args)
        {
            m_Logger.Error(format, args);
        }

        protected void LogException(Exception ex, bool logInnerException)
        {
            m_Logger.Exception(ex, logInnerException);
        }

        protected void LogDebugException(Exception ex, bool logInnerException)
        {
            m_Logger.ExceptionDebug(ex, logInnerException);
        }



        public void Debug(string format, params object[] args)
        {
            m_Logger.Debug(format, args);
        }

        public void Debug(IWorkflowState state)
        {
            m_Logger.Debug(state);
        }




        public void Info(string format, params object[] args)
        {
            m_Logger.Info(format, args);
        }

        public void Info(IWorkflowState state)
        {
            m_Logger.Info(state);
        }


        

        /// <summary>
        /// An enabled button gets a dark blue fill, white text and a grey border. A disabled button
        /// gets a light grey fill and darker grey text. Any exception, such as from a null btn, is
        /// swallowed silently.
        /// </summary>
        public void UpdateButtons(bool Enable, Button btn)
        {
            bool OK = true;

            try
            {
                btn.Enabled = Enable;

                if (Enable == true)
                {
                    if (Enable == OK)
                    {
                        btn.BackColor = ColorTranslator.FromHtml("#334291");
                        btn.ForeColor = Color.White;
                        btn.FlatAppearance.BorderColor = ColorTranslator.FromHtml("#848484");
                    }
                }
                else
                {
                    // The border colour is not reset here, so a disabled button keeps whatever
                    // border it had before.
                    btn.BackColor = ColorTranslator.FromHtml("#c2c9d3");
                    btn.ForeColor = ColorTranslator.FromHtml("#666666");
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The null check is needed because the container is only created if designer code adds
            // components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AbstractForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(124, 23);
            this.Name = "AbstractForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
