using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JTHttpsCertification
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_daemon_port = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_cat_port = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(102, 96);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "등록";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(198, 96);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "제거";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(146, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "tPayDaemon HTTPS port";
            // 
            // textBox_daemon_port
            // 
            this.textBox_daemon_port.Enabled = false;
            this.textBox_daemon_port.Location = new System.Drawing.Point(217, 25);
            this.textBox_daemon_port.Name = "textBox_daemon_port";
            this.textBox_daemon_port.Size = new System.Drawing.Size(100, 21);
            this.textBox_daemon_port.TabIndex = 3;
            this.textBox_daemon_port.Text = "6443";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(57, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(118, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "tPayCat HTTPS port";
            // 
            // textBox_cat_port
            // 
            this.textBox_cat_port.Enabled = false;
            this.textBox_cat_port.Location = new System.Drawing.Point(217, 56);
            this.textBox_cat_port.Name = "textBox_cat_port";
            this.textBox_cat_port.Size = new System.Drawing.Size(100, 21);
            this.textBox_cat_port.TabIndex = 5;
            this.textBox_cat_port.Text = "7443";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(359, 143);
            this.Controls.Add(this.textBox_cat_port);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_daemon_port);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "JTHttpsCertication";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_daemon_port;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_cat_port;
    }
}
