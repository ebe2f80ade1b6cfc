/*
 * Numbered source templates that NewItem.RenderTemplate writes into new project items. The number
 * tells the host application, the language and the file: 5xxx are Outlook region forms, 7xxx Word
 * and 8xxx PowerPoint task panes; x1xx is C#, x2xx VB and x8xx Chrome; a trailing 1 (51021, 52021)
 * is the designer file of the form above it. Each line may hold [% name %] placeholders, which
 * NewItem.EvaluateFragment fills in (namespace, filenamebase, parentclass, outlookinterop). An
 * unknown number gives an empty array, so no file is written.
 */
namespace ObroVik
{
    class TemplateGenerator
    {
        public static string[] GetTemplate(int template)
        {
            switch (template)
            {
                case 5102: return OutlookFormCSharp();
                case 51021: return OutlookFormDesignerCSharp();
                case 5202: return OutlookFormVB();
                case 52021: return OutlookFormDesignerVB();
                case 7802: return ADXXWDFormTemplates.t2005_Chrome();
                case 8802: return ADXXPPFormTemplates.t2005_Chrome();
                default: return new string[] { };
            }
        }

        static string[] OutlookFormCSharp()
        {
            return new string[] {
                "using System;",
                "using System.ComponentModel;",
                "using System.Drawing;",
                "using System.Windows.Forms;",
                "[% outlookinterop %]",
                "",
                "namespace [% namespace %]",
                "{",
                "    public partial class [% filenamebase %] : [% parentclass %]",
                "    {",
                "        public [% filenamebase %]()",
                "        {",
                "            InitializeComponent();",
                "        }",
                "    }",
                "}" };
        }

        static string[] OutlookFormDesignerCSharp()
        {
            return new string[] {
                "namespace [% namespace %]",
                "{",
                "    partial class [% filenamebase %]",
                "    {",
                "        private System.ComponentModel.IContainer components = null;",
                "",
                "        protected override void Dispose(bool disposing)",
                "        {",
                "            if (disposing && (components != null))",
                "            {",
                "                components.Dispose();",
                "            }",
                "            base.Dispose(disposing);",
                "        }",
                "",
                "        #region Component Designer generated code",
                "        private void InitializeComponent()",
                "        {",
                "            this.SuspendLayout();",
                "            this.ClientSize = new System.Drawing.Size(300, 200);",
                "            this.Name = \"[% filenamebase %]\";",
                "            this.Text = \"[% filenamebase %]\";",
                "            this.ResumeLayout(false);",
                "        }",
                "        #endregion",
                "    }",
                "}" };
        }

        /// <summary>
        /// VB projects carry their namespace as the root namespace, so the VB files declare none.
        /// </summary>
        static string[] OutlookFormVB()
        {
            return new string[] {
                "[% outlookinterop %]",
                "",
                "Public Class [% filenamebase %]",
                "    Inherits [% parentclass %]",
                "",
                "    Public Sub New()",
                "        InitializeComponent()",
                "    End Sub",
                "",
                "End Class" };
        }

        static string[] OutlookFormDesignerVB()
        {
            return new string[] {
                "Partial Class [% filenamebase %]",
                "",
                "    Private components As System.ComponentModel.IContainer",
                "",
                "    Protected Overrides Sub Dispose(ByVal disposing As Boolean)",
                "        If disposing AndAlso components IsNot Nothing Then",
                "            components.Dispose()",
                "        End If",
                "        MyBase.Dispose(disposing)",
                "    End Sub",
                "",
                "    Private Sub InitializeComponent()",
                "        Me.SuspendLayout()",
                "        Me.ClientSize = New System.Drawing.Size(300, 200)",
                "        Me.Name = \"[% filenamebase %]\"",
                "        Me.Text = \"[% filenamebase %]\"",
                "        Me.ResumeLayout(False)",
                "    End Sub",
                "",
                "End Class" };
        }
    }
}
