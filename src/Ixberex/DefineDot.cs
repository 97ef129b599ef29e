using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Analytics event names passed to DataAnalysisMgr.CustomEvent. The string value is what gets
	/// reported, not the constant name. Editing a value starts a new event name, while renaming a
	/// constant changes nothing outside the code. Names and values do not always match:
	/// Game_Match_Times sends "click_match_times", Gama_Level_Pass_Show sends "pass_reward_show"
	/// and Game_Prop_Refesh_Click sends "prop_1_click", so search by value when tracing an event.
	/// Values keep their exact casing, including the capital G in the Game_redpacket_* values.
	/// These are compile-time consts, so assemblies that use them embed the value and must be
	/// rebuilt after a change.
	/// </summary>
	public class DefineDot {
		// 我的页面 曝光
		public const string My_Click = "my_click";
		// 设置按钮 点击
		public const string Setting_Click = "setting_click";
		// 邀请码输入框 曝光
		public const string Invite_Code_Input = "invite_code_input";
		// 邀请码提交按钮 点击
		public const string Invite_Code_Submit = "invite_code_submit";
		// 复制按钮 点击
		public const string My_Invite_Code_Copy = "my_invite_code_copy";
		// 提现页面 曝光
		public const string Withdrawpage_Show = "withdrawpage_show";
		// 绑定到微信 点击
		public const string Wechat_Binding_Click = "wechat_binding_click";
		// 提现按钮 点击
		public const string Withdrawbtn_Click = "withdrawbtn_click";
		// 邀请页面 曝光
		public const string Invite_Click = "invite_click";
		// 微信分享 点击
		public const string Wechat_Share_Click = "wechat_share_click";
		// 邀请码复制 点击
		public const string Invite_Code_Copy = "invite_code_copy";
		// 邀请链接复制 点击
		public const string Invite_Link_Copy = "invite_link_copy";
		// 微信登录界面登录按钮 点击
		public const string Register_In_Wechat = "register_in_wechat";
		// 微信登录界面游客登录按钮 点击
		public const string Register_In_Guest = "register_in_guest";
		// 转盘种草 曝光 && 归因 点击
		public const string Wheel_Activity_Play_Panel = "wheel_activity_play_panel";
		// 小额提现 私域 入口 曝光
		public const string Preredeem_Fbtn_Show = "preredeem_fbtn_show";
        // 小额提现 私域 入口 点击
        public const string Preredeem_Fbtn_Click = "preredeem_fbtn_click";
		// 小额提现 私域 弹窗 曝光
		public const string Preredeem_Pop_Show = "preredeem_pop_show";
		// 小额提现 私域 弹窗 点击
		public const string Preredeem_Pop_Click = "preredeem_pop_click";
        // 节日种草引导页 曝光
        public const string Preredeem_Wheel_Click = "preredeem_wheel_click";
        // 	节日种草获得金币 曝光
        public const string Preredeem_Get_Clips = "preredeem_get_clips";
        // 节日种草获得道具 曝光
        public const string Preredeem_Get_Bag = "preredeem_get_bag";
		// 小额提现 私域 弹窗 曝光
		public const string Preredeem_Exit_Show = "preredeem_exit_show";
		// 小额提现 私域弹窗 视屏 点击
		public const string Preredeem_Exit_Ads = "preredeem_exit_ads";
		// 小额提现 私域弹窗 转盘
		public const string Preredeem_Get_Items = "preredeem_get_items";
		// 小额提现 私域弹窗 转盘
		public const string Preredeem_Wheel_Act = "preredeem_wheel_act";
		// 小额提现 兑换券 点击
		public const string PreRedeem_Enter_Exchange_Panel = "preredeem_enter_exchange_panel";

		// 兑换
		public const string Cash_Conpon_Withdraw = "cash_conpon_withdraw";
		// 兑换 成功
		public const string Cash_Conpon_Withdraw_Success = "cash_conpon_withdraw_success";

        // 提现小游戏失败closeBtn点击
        public const string Saverification_popup_close = "saverification_popup_close";
        // 提现小游戏失败tryBtn点击
        public const string Saverification_popup_click = "saverification_popup_click";
        // 成功提交界面曝光
        public const string Sasuccess_popup_show = "sasuccess_popup_show";
        // 成功提交界面closeBtn点击
        public const string Sasuccess_popup_click = "sasuccess_popup_click";

        // 点击匹配次数 点击
        public const string Game_Match_Times = "click_match_times";
        // 用户存档
        public const string Game_HighLevel = "highest_level_record";
        // 用户红包弹窗 曝光
        public const string Game_Red_Show = "Game_redpacket_show";
        // 用户红包端窗 领取
        public const string Game_Red_Click = "Game_redpacket_click";
        // 用户红包端窗 play游戏
        public const string Game_Red_Double = "Game_redpacket_double";

        // 开始局内奖励界面 曝光
        public const string Gama_Level_Pass_Show = "pass_reward_show";
        // 开始视频奖励
        public const string Gama_Level_Pass_Reward = "pass_reward_video";
        // 开始点击领取局内奖励
        public const string Gama_Level_Pass_Get = "pass_reward_get";

        // 游戏HUD道具 1连点
        public const string Game_Prop_Refesh_Click = "prop_1_click";
        // 游戏HUD道具 2连点
        public const string Game_Prop_Clear_Click = "prop_2_click";
        // 游戏HUD道具 3连点
        public const string Game_Prop_Change_Click = "prop_3_click";
        // 游戏HUD道具 的看视频次数与成功次数
        public const string Game_Prop_Video = "prop_video";
        // 游戏内点击重新开始
        public const string Game_Restart = "start_from_beginning";
        // 游戏内点击继续开始
        public const string Game_Continue = "continue_game";
    }
}
