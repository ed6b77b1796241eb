-- The WTO database for SQL Server, translated from WTO.sql: the database migrator's creation script (see Belveren.Helper.DatabaseMigration.dll.config).
-- Ids are the string form of the objects' identities.

CREATE TABLE application_information (
    id varchar(64) PRIMARY KEY,
    preference_value nvarchar(max),
    preference_name nvarchar(max)
);

CREATE TABLE authentication (
    id varchar(64) PRIMARY KEY,
    user_name nvarchar(max),
    user_password nvarchar(max)
);

CREATE TABLE email_template (
    id varchar(64) PRIMARY KEY,
    notification_type int,
    description nvarchar(max),
    subject nvarchar(max),
    reply_to nvarchar(max),
    body nvarchar(max),
    default_subject nvarchar(max),
    default_reply_to nvarchar(max),
    default_template nvarchar(max),
    body_format int,
    message_send_date int,
    enabled bit
);

CREATE TABLE employee (
    id varchar(64) PRIMARY KEY,
    security_user_id nvarchar(max),
    employee_type_id nvarchar(max),
    holiday_calendar_id nvarchar(max),
    reporting_to nvarchar(max),
    hours_per_day float,
    employee_id nvarchar(max),
    days_off nvarchar(max),
    joining_date datetime,
    enabled bit,
    cost_per_hour float,
    approval_path_id nvarchar(max)
);

CREATE TABLE employee_email_notifications (
    id varchar(64) PRIMARY KEY,
    employee_id nvarchar(max),
    notification_type int
);

CREATE TABLE employee_group (
    id varchar(64) PRIMARY KEY,
    employee_id nvarchar(max),
    group_set_id nvarchar(max),
    group_id nvarchar(max)
);

CREATE TABLE employee_timeoff_type (
    id varchar(64) PRIMARY KEY,
    employee_id nvarchar(max),
    exception_type_id nvarchar(max),
    allowed_days float,
    allowed_days_type int,
    allowed_as_of datetime,
    last_changed_on datetime,
    is_allow_blank int,
    is_allowed int,
    reset_value_type int,
    default_accrue_type int,
    default_reset_type int,
    accrue_yearly_month int,
    accrue_effective_day int,
    accrue_num_days float,
    reset_yearly_month int,
    reset_effective_day int,
    reset_num_days float
);

CREATE TABLE employee_type (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max),
    description nvarchar(max),
    enabled bit
);

CREATE TABLE exception_type (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max),
    description nvarchar(max),
    enabled bit,
    tracking_type int,
    reset_value_type int,
    default_accrue_type int,
    default_reset_type int,
    accrue_yearly_month int,
    accrue_effective_day int,
    accrue_num_days float,
    reset_yearly_month int,
    reset_effective_day int,
    reset_num_days float
);

CREATE TABLE group_set (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max),
    description nvarchar(max),
    enabled bit
);

CREATE TABLE group_stor_group (
    id varchar(64) PRIMARY KEY,
    sharing_group_id nvarchar(max),
    viewing_group_id nvarchar(max)
);

CREATE TABLE groups (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max),
    code nvarchar(max),
    description nvarchar(max),
    enabled bit,
    group_set_id nvarchar(max),
    enable_sharing_tor_info bit,
    enable_sharing_tor_info_across_groups bit
);

CREATE TABLE holiday_calendar (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max),
    enabled bit
);

CREATE TABLE holiday_calendar_details (
    id varchar(64) PRIMARY KEY,
    holiday_calendar_id nvarchar(max),
    holiday_date datetime,
    description nvarchar(max),
    icon_name nvarchar(max)
);

CREATE TABLE permission_type_group (
    id varchar(64) PRIMARY KEY,
    permission_type_id nvarchar(max),
    group_set_id nvarchar(max),
    group_id nvarchar(max),
    view_permission bit,
    edit_permission bit,
    delete_permission bit
);

CREATE TABLE security_permission_type (
    id varchar(64) PRIMARY KEY,
    permission_type_name nvarchar(max),
    description nvarchar(max),
    enabled bit,
    actions nvarchar(max)
);

CREATE TABLE security_user (
    id varchar(64) PRIMARY KEY,
    email nvarchar(max),
    first_name nvarchar(max),
    last_name nvarchar(max),
    user_name nvarchar(max)
);

CREATE TABLE security_user_permission_type (
    id varchar(64) PRIMARY KEY,
    user_id nvarchar(max),
    permission_type_id nvarchar(max)
);

CREATE TABLE system_information (
    id varchar(64) PRIMARY KEY,
    build_number nvarchar(max),
    instance_id nvarchar(max),
    logged_in int
);

CREATE TABLE system_preferences (
    id varchar(64) PRIMARY KEY,
    dayoff_type int,
    timeoff_tracking_type int,
    hours_per_day float,
    timeoff_resolution int,
    timesheet_template int,
    ett_mail_address nvarchar(max),
    holiday_calendar_id nvarchar(max),
    mail_server_type int,
    mail_server nvarchar(max),
    mail_server_port int,
    is_numeric bit,
    is_required bit,
    records_page int,
    date_format nvarchar(max),
    items_list int,
    weekdaysoff_number nvarchar(max)
);

CREATE TABLE template_tag (
    id varchar(64) PRIMARY KEY,
    notification_type int,
    name nvarchar(max),
    definition nvarchar(max),
    tag_order int
);

CREATE TABLE timeoff (
    id varchar(64) PRIMARY KEY,
    start_date datetime,
    end_date datetime,
    status int,
    timeoff_type_id nvarchar(max),
    entered_for_id nvarchar(max),
    entered_by_id nvarchar(max),
    duration float,
    start_day_duration float,
    end_day_duration float,
    start_day_off int,
    end_day_off int,
    start_day_resolution int,
    end_day_resolution int,
    notes nvarchar(max),
    last_action_date datetime,
    accrual_calculation_date datetime,
    accrual_calculation_status int,
    workflow_id nvarchar(max),
    next_handler_id nvarchar(max),
    previous_handler_id nvarchar(max)
);

CREATE TABLE timeoff_lifecycle (
    id varchar(64) PRIMARY KEY,
    timeoff_id nvarchar(max),
    last_record int,
    status int,
    approver_comments nvarchar(max),
    current_handler_id nvarchar(max),
    next_handler_id nvarchar(max),
    handled_date datetime,
    workflow_path_details_id nvarchar(max)
);

CREATE TABLE timeoff_taken (
    id varchar(64) PRIMARY KEY,
    timeoff_id nvarchar(max),
    timeoff_taken_days float,
    withdraw_days float,
    employee_id nvarchar(max),
    timeoff_type_id nvarchar(max),
    action_date datetime
);

CREATE TABLE timeoff_unread (
    id varchar(64) PRIMARY KEY,
    timeoff_id nvarchar(max),
    employee_id nvarchar(max),
    is_unread int
);

CREATE TABLE user_preferences (
    id varchar(64) PRIMARY KEY,
    records_page int,
    date_format nvarchar(max),
    employee_id nvarchar(max)
);

-- The product's row: its id, and the release of the schema, as the installer's version check reads it.
INSERT INTO system_information (id, build_number, instance_id, logged_in)
VALUES ('8d2f6a1e-3c4b-4e8a-9f61-2b7c5d0e4a93', 'Raptor', '', 0);
